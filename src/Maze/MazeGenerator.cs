/*
 * Builds a random 31×31 maze when the scene starts. The grid begins as all walls, and a recursive
 * depth-first search from (2, 2) carves passages two cells at a time, clearing the wall cell
 * between each pair. DrawMaze then writes each wall cell to the wall tilemap and each open cell to
 * the floor tilemap, after both have been cleared.
 */
using UnityEngine;
using UnityEngine.Tilemaps;
using System.Collections.Generic;

public class MazeGenerator : MonoBehaviour
{
    public Tilemap floorTilemap; // Reference to the floor tilemap
    public Tilemap wallTilemap;  // Reference to the wall tilemap
    public RuleTile floorTile;   // Reference to a floor tile
    public RuleTile wallTile;    // Reference to a wall tile

    void Start()
    {
        GenerateMaze();
    }

    void GenerateMaze()
    {
        // Clear existing tiles
        floorTilemap.ClearAllTiles();
        wallTilemap.ClearAllTiles();

        // Odd sizes leave a wall line between every two carved cells.
        int width = 31; // Maze width (must be odd)
        int height = 31; // Maze height (must be odd)
        int[,] maze = new int[width, height];

        // Initialize maze with walls
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                maze[x, y] = 1;
            }
            maze[x, 0] = 1;
            maze[x, height - 1] = 1;
        }
        for (int y = 0; y < height; y++)
        {
            maze[0, y] = 1;
            maze[width - 1, y] = 1;
        }

        // Apply DFS to generate the maze
        DepthFirstSearch(maze, 2, 2);

        // Draw the maze
        DrawMaze(maze);
    }

    void DrawMaze(int[,] maze)
    {
        for (int x = 0; x < maze.GetLength(0); x++)
        {
            for (int y = 0; y < maze.GetLength(1); y++)
            {
                // Each cell goes on exactly one of the two tilemaps, depending on its value.
                if (maze[x, y] == 1)
                {
                    // Wall
                    wallTilemap.SetTile(new Vector3Int(x, y, 0), wallTile);
                }
                else
                {
                    // Floor
                    floorTilemap.SetTile(new Vector3Int(x, y, 0), floorTile);
                }

            }
        }
        // Floors the start cell and the far corner, which is (28, 28) for a 31-wide grid.
        floorTilemap.SetTile(new Vector3Int(2, 2, 0), floorTile);
       floorTilemap.SetTile(new Vector3Int(maze.GetLength(0) - 3, maze.GetLength(1) - 3, 0), floorTile);
    }

    /// <summary>
    /// Carved cells keep even coordinates because the search starts at 2 and steps by 2. The bounds
    /// test then limits them to 2 to 28 on each axis, so the recursion can go as deep as the 14 ×
    /// 14 = 196 cells.
    /// </summary>
    void DepthFirstSearch(int[,] maze, int x, int y)
    {
        maze[x, y] = 0;

        List<int> directions = new List<int> { 0, 1, 2, 3 };
        System.Random rand = new System.Random();
        int n = directions.Count;
        // A Fisher–Yates shuffle of the four directions, so each cell tries its neighbours in a
        // random order.
        while (n > 1)
        {
            n--;
            int k = rand.Next(n + 1);
            int value = directions[k];
            directions[k] = directions[n];
            directions[n] = value;
        }

        for (int i = 0; i < 4; i++)
        {
    
            int dx = 0, dy = 0;
            switch (directions[i])
            {
                case 0: // Right
                    dx = 2;
                    break;
                case 1: // Left
                    dx = -2;
                    break;
                case 2: // Down
                    dy = 2;
                    break;
                case 3: // Up
                    dy = -2;
                    break;
            }

            int newX = x + dx;
            int newY = y + dy;

            // Only an unvisited (still wall) cell strictly inside the border is entered, so each
            // cell is carved once and the result has no loops.
            if (newX > 0 && newX < maze.GetLength(0) - 1 && newY > 0 && newY < maze.GetLength(1) - 1 && maze[newX, newY] == 1)
            {
                // Clears the cell between the two. For example, from (2, 2) with dx = 2, (3, 2)
                // becomes floor before the recursion moves on to (4, 2).
                maze[x + dx / 2, y + dy / 2] = 0;
                DepthFirstSearch(maze, newX, newY);
            }
        }
    }
}
