/*
 * Writes the private ShadowCaster2D fields m_ShapePath and m_ShapePathHash through reflection, so
 * a caster created in code can be given a shape. GetField returns null when a name is absent, and
 * SetValue then throws.
 */
using UnityEngine.Rendering.Universal;
using UnityEngine;
using System.Reflection;

public static class ShadowCaster2DExtensions
{
    public static void SetPath(this ShadowCaster2D shadowCaster, Vector3[] path)
    {
        FieldInfo fieldInfo = typeof(ShadowCaster2D).GetField("m_ShapePath", BindingFlags.Instance | BindingFlags.NonPublic);

        fieldInfo.SetValue(shadowCaster, path);
    }

    public static void SetPathHash(this ShadowCaster2D shadowCaster, int hash)
    {
        FieldInfo fieldInfo = typeof(ShadowCaster2D).GetField("m_ShapePathHash", BindingFlags.Instance | BindingFlags.NonPublic);

        fieldInfo.SetValue(shadowCaster, hash);
    }
}
