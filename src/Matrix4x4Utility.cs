/*
 * Extension methods that split a 4x4 transform matrix into rotation, translation and per-axis
 * scale, and can write all three onto a Transform.
 */
using UnityEngine;

public static class Matrix4x4Utility
{
    //======================================================================
    public static void ToTransform(this Matrix4x4 matrix, Transform transform)
    {
        transform.rotation = GetRotation(matrix);
        transform.position = GetPosition(matrix);
        transform.localScale = GetScale(matrix);
    } // End: ToTransform().

    //======================================================================
    public static Quaternion GetRotation(this Matrix4x4 matrix)
    {
        Quaternion rotation;
        rotation = new Quaternion();
        // Each component's size comes from the diagonal; clamping at zero keeps Sqrt from getting
        // a negative. For the identity matrix, w = Sqrt(4) / 2 = 1 and x, y and z = Sqrt(0) / 2 =
        // 0.
        rotation.w = Mathf.Sqrt(Mathf.Max(0.0f, 1.0f + matrix[0, 0] + matrix[1, 1] + matrix[2, 2])) / 2.0f;
        rotation.x = Mathf.Sqrt(Mathf.Max(0.0f, 1.0f + matrix[0, 0] - matrix[1, 1] - matrix[2, 2])) / 2.0f;
        rotation.y = Mathf.Sqrt(Mathf.Max(0.0f, 1.0f - matrix[0, 0] + matrix[1, 1] - matrix[2, 2])) / 2.0f;
        rotation.z = Mathf.Sqrt(Mathf.Max(0.0f, 1.0f - matrix[0, 0] - matrix[1, 1] + matrix[2, 2])) / 2.0f;
        // The component is never negative here, so its sign follows the off-diagonal difference;
        // Mathf.Sign of zero is 1.
        rotation.x *= Mathf.Sign(rotation.x * (matrix[2, 1] - matrix[1, 2]));
        rotation.y *= Mathf.Sign(rotation.y * (matrix[0, 2] - matrix[2, 0]));
        rotation.z *= Mathf.Sign(rotation.z * (matrix[1, 0] - matrix[0, 1]));

        return rotation;
    } // End: GetRotation().

    //======================================================================
    public static Vector3 GetPosition(this Matrix4x4 matrix)
    {
        return matrix.GetColumn(3);
    } // End: GetPosition().

    //======================================================================
    public static Vector3 GetScale(this Matrix4x4 matrix)
    {
        // Each column's length is that axis's scale, for example column (2, 0, 0) gives 2.
        return new Vector3(matrix.GetColumn(0).magnitude, matrix.GetColumn(1).magnitude, matrix.GetColumn(2).magnitude);
    } // End: GetScale().
} // End: Matrix4x4Utility.
