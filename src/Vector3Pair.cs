/*
 * Holds two public, mutable Vector3 points; as a struct, assignment copies both.
 */
using UnityEngine;using System.Collections;public struct Vector3Pair {

    public Vector3 p1;
    public Vector3 p2;

    public Vector3Pair(Vector3 point1, Vector3 point2) {
        p1 = point1;
        p2 = point2;
    }
}
