// Stand-in for Unity's MeshCombineUtility sample script: merges mesh instances into one mesh.
using System;
using System.Collections.Generic;
using UnityEngine;

public class MeshCombineUtility
{
    public struct MeshInstance
    {
        public Mesh mesh;
        public int subMeshIndex;
        public Matrix4x4 transform;
    }

    /// <summary>
    /// Ignores generateStrips and subMeshIndex and keeps only vertices and triangles; Unity's
    /// sample script also merges normals and UVs.
    /// </summary>
    public static Mesh Combine(MeshInstance[] combines, bool generateStrips)
    {
        List<Vector3> vertices = new List<Vector3>();
        List<int> triangles = new List<int>();
        foreach (MeshInstance instance in combines)
        {
            if (instance.mesh == null)
                continue;
            int offset = vertices.Count;
            foreach (Vector3 v in instance.mesh.vertices)
                vertices.Add(instance.transform.MultiplyPoint(v));
            foreach (int index in instance.mesh.triangles)
                triangles.Add(index + offset);
        }
        Mesh combined = new Mesh();
        combined.vertices = vertices.ToArray();
        combined.triangles = triangles.ToArray();
        combined.RecalculateBounds();
        return combined;
    }
}
