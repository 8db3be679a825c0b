using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.Tilemaps;
using Xunit;

public class MapTests : Play
{
    private static readonly Vector3Int[] square = Enumerable.Range(0, 31 * 31).Select(i => new Vector3Int(i % 31, i / 31, 0)).ToArray();

    [Fact]
    public void MazeIsDrawnAnewWithWallsOnTheBorderAndBetweenItsFloorCells()
    {
        Tilemap walls = Find<Tilemap>("MazeWalls");
        Tilemap floor = Find<Tilemap>("MazeFloor");
        Assert.All(square, c => Assert.True(walls.HasTile(c) || floor.HasTile(c)));
        Assert.All(square.Where(c => c.x % 30 == 0 || c.y % 30 == 0), c => Assert.True(walls.HasTile(c)));
        Assert.All(square.Where(c => c.x % 2 == 0 && c.y % 2 == 0 && c.x % 30 != 0 && c.y % 30 != 0), c => Assert.True(floor.HasTile(c) && !walls.HasTile(c)));
        Assert.All(square.Where(c => c.x % 2 == 1 && c.y % 2 == 1), c => Assert.True(walls.HasTile(c)));
        HashSet<Vector3Int> first = walls.cells.ToHashSet();
        Engine.LoadScene("Maze1");
        Engine.Step();
        Assert.False(first.SetEquals(Find<Tilemap>("MazeWalls").cells));
    }

    [Fact]
    public void MazeCellsWithoutAWallAllReachEachOther()
    {
        Tilemap walls = Find<Tilemap>("MazeWalls");
        HashSet<Vector3Int> open = square.Where(c => !walls.HasTile(c)).ToHashSet();
        HashSet<Vector3Int> reached = new HashSet<Vector3Int> { open.First() };
        Queue<Vector3Int> next = new Queue<Vector3Int>(reached);
        while (next.Count > 0)
        {
            Vector3Int c = next.Dequeue();
            foreach (Vector3Int n in new[] { c + new Vector3Int(1, 0, 0), c + new Vector3Int(-1, 0, 0), c + new Vector3Int(0, 1, 0), c + new Vector3Int(0, -1, 0) })
            {
                if (open.Contains(n) && reached.Add(n))
                {
                    next.Enqueue(n);
                }
            }
        }
        Assert.Equal(open.Count, reached.Count);
    }

    [Fact]
    public void WallsGetOneShadowCasterPerPathReplacedWhenGeneratedAgain()
    {
        CompositeCollider2D collider = Find<CompositeCollider2D>("Walls");
        FieldInfo hash = typeof(ShadowCaster2D).GetField("m_ShapePathHash", BindingFlags.Instance | BindingFlags.NonPublic);
        List<Vector2> path = new List<Vector2>();
        foreach (bool selfShadows in new[] { false, true })
        {
            if (selfShadows)
            {
                ShadowCaster2DGenerator.GenerateTilemapShadowCasters(collider, true);
            }
            ShadowCaster2D[] casters = collider.GetComponentsInChildren<ShadowCaster2D>();
            Assert.Equal(10, casters.Length);
            for (int i = 0; i < casters.Length; i++)
            {
                collider.GetPath(i, path);
                Assert.Equal(path.Select(p => (Vector3)p), casters[i].shapePath);
                Assert.True(casters[i].gameObject.isStatic && casters[i].gameObject.name == "ShadowCaster2D" && casters[i].selfShadows == selfShadows);
            }
            Assert.True(casters.Select(c => hash.GetValue(c)).Distinct().Count() > 1);
        }
    }
}
