// Vectrosity stand-in: the line-drawing library. A line keeps its points, UVs, colours and its
// object (a GameObject named after the line); VectorManager numbers the lines registered for
// visibility. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
    public class VectorLine
    {
        public bool active = true;
        public GameObject vectorObject;
        public Vector3[] points3;
        public Vector2[] lineUVs;
        public Color[] lineColors;

        public VectorLine(string name, Vector3[] points, Color color, Material material, float width, LineType lineType, Joins joins)
        {
            points3 = points;
            // Four mesh vertices per segment: a discrete line pairs its points, a continuous one joins them.
            int segments = lineType == LineType.Discrete ? points.Length / 2 : Mathf.Max(0, points.Length - 1);
            lineUVs = new Vector2[segments * 4];
            lineColors = new Color[segments * 4];
            for (int i = 0; i < lineColors.Length; i++) lineColors[i] = color;
            vectorObject = new GameObject(name);
        }
    }

    public static class Vector
    {
        public static void DestroyLine(ref VectorLine line)
        {
            if (line == null) return;
            Object.Destroy(line.vectorObject);
            line = null;
        }

        public static void DrawLine3DViewportWidth(VectorLine line) { }
        public static void UpdateColors(VectorLine line) { }
        public static void UpdateUVs(VectorLine line) { }
    }

    public static class VectorManager
    {
        static readonly List<RefInt> numbers = new List<RefInt>();

        /// <summary>Registers a line for visibility; the index handed back follows later removals.</summary>
        public static void VisibilitySetup(Transform thisTransform, VectorLine line, out RefInt objectNum)
        {
            objectNum = new RefInt(numbers.Count);
            numbers.Add(objectNum);
        }

        public static void VisibilityRemove(int objectNumber)
        {
            numbers.RemoveAt(objectNumber);
            for (int i = objectNumber; i < numbers.Count; i++) numbers[i].i = i;
        }

        public static void DrawArrayLine2(int objectNumber) { }

        /// <summary>Gives the object a renderer, so the engine reports it becoming visible or invisible.</summary>
        public static void SetupBoundsMesh(GameObject go, VectorLine line)
        {
            if (go.GetComponent<Renderer>() == null) go.AddComponent<MeshRenderer>();
        }
    }
}
