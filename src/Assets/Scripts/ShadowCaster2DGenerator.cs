/*
 * Rebuilds 2D shadow casters from a CompositeCollider2D. It first deletes the casters on direct
 * children. It then creates one static child GameObject with a ShadowCaster2D for each collider
 * path and writes that path's points into the caster through the reflection setters.
 */
using System.Linq;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Rendering.Universal;

public class ShadowCaster2DGenerator
{
    public static void GenerateTilemapShadowCasters(CompositeCollider2D collider, bool selfShadows)
    {
        // Destroy all currently generated shadow casters

        ShadowCaster2D[] children = collider.GetComponentsInChildren<ShadowCaster2D>();

        for (int i = 0; i < children.Length; i++)
        {
            // Only direct children are removed, so casters deeper in the hierarchy, or on the
            // collider object itself, stay.
            if (children[i].transform.parent == collider.transform)
            {
                Object.DestroyImmediate(children[i].gameObject);
            }
        }

        // Create shadow caster for each composite collider path
        int pathCount = collider.pathCount;

        List<Vector2> points = new List<Vector2>();
        List<Vector3> points3D = new List<Vector3>();

        for (int i = 0; i < pathCount; i++)
        {
            collider.GetPath(i, points);

            GameObject shadowCasterGameObject = new GameObject("ShadowCaster2D");
            shadowCasterGameObject.isStatic = true;
            // Passing false keeps the child at its local origin, so the collider's local path
            // points can be used unchanged as the caster's shape.
            shadowCasterGameObject.transform.SetParent(collider.transform, false);

            for (int j = 0; j < points.Count; j++)
            {
                points3D.Add(points[j]);
            }

            ShadowCaster2D shadowCaster = shadowCasterGameObject.AddComponent<ShadowCaster2D>();
            shadowCaster.SetPath(points3D.ToArray());
            // https://forum.unity.com/threads/settings-for-optimizing-2d-lights-and-shadows.748101/#post-6196279
            shadowCaster.SetPathHash(Random.Range(int.MinValue, int.MaxValue));
            shadowCaster.selfShadows = selfShadows;

            shadowCaster.Update();

            // Both lists are reused for every path. Without clearing them, GetPath and points3D
            // would carry the previous path's points into the next caster.
            points.Clear();
            points3D.Clear();
        }
    }
}
