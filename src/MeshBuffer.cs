/*
 * Holds shared vertex, UV, color and triangle arrays sized for a number of quads, four vertices
 * and six indices per quad, with the triangle indices prefilled. GetBuffer hands out one static
 * buffer, created with room for 128 quads, and sizes it to each request.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class MeshBuffer
{
    static Dictionary<int, MeshBuffer> Buffers = new Dictionary<int, MeshBuffer>();
    
    public Vector3[] Vertices;
    public Vector2[] UVs;
    public Color32[] Colors;
    public int[] Triangles;

    private static int currentSize;
    private static MeshBuffer mainBuffer;
    
    /// <summary>
    /// В идеале вызывайте эту функцию вначале игры, сразу задавая максимальный размер. Размер меша можно динамически увеличивать.
    /// </summary>
    public static MeshBuffer GetBuffer(int size)
    {
        // A request above the largest size seen so far replaces the shared buffer with a new one
        // of that size and raises currentSize. A smaller or equal request resizes the existing
        // arrays to exactly that many quads, so GetBuffer(50) at start leaves 200 vertices and 300
        // indices.
        if (size > currentSize)
        {
            ChangeArraySize(ref mainBuffer.Vertices, currentSize * 4);
            ChangeArraySize(ref mainBuffer.UVs, currentSize * 4);
            ChangeArraySize(ref mainBuffer.Colors, currentSize * 4);
            ChangeArraySize(ref mainBuffer.Triangles, currentSize * 6);

            mainBuffer = new MeshBuffer(size);
            currentSize = size;
        }
        else
        {
            ChangeArraySize(ref mainBuffer.Vertices, size * 4);
            ChangeArraySize(ref mainBuffer.UVs, size * 4);
            ChangeArraySize(ref mainBuffer.Colors, size * 4);
            // Array.Resize zero-fills any grown tail, so the indices are rewritten whenever the
            // index array length changed.
            if (ChangeArraySize(ref mainBuffer.Triangles, size * 6))
                mainBuffer.FillTriangles();
        }

        return mainBuffer;
    }

    static MeshBuffer()
    {
        mainBuffer = new MeshBuffer(128);
        currentSize = 128;
    }
    
    public MeshBuffer(int size)
    {
        UVs = new Vector2[size * 4];
        Vertices = new Vector3[size * 4];
        Colors = new Color32[size * 4];
        Triangles = new int[size * 6];
        FillTriangles();
    }

    /// <summary>
    /// Resizes the array to exactly newLength (Array.Resize keeps the front); true if it changed.
    /// </summary>
    static bool ChangeArraySize<T>(ref T[] array, int newLength)
    {
        if (array.Length == newLength)
            return false;
        System.Array.Resize(ref array, newLength);
        return true;
    }

    /// <summary>
    /// For each quad starting at vertex i, writes triangles (i+2, i+1, i) and (i+3, i+1, i+2); the
    /// quad at i = 4 gives 6, 5, 4, 7, 5, 6, the same pattern QuadObject uses for its single quad.
    /// </summary>
    public void FillTriangles()
    {
        int length = Triangles.Length / 6 * 4;
        
        for (int i = 0, k = 0; i < length; i += 4)
        {
            Triangles[k++] = i + 2;
            Triangles[k++] = i + 1;
            Triangles[k++] = i;
            Triangles[k++] = i + 3;
            Triangles[k++] = i + 1;
            Triangles[k++] = i + 2;
        }
    }
}
