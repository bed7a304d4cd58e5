/*
 * Draws two green vertical lines while this object is selected in the editor, marking a band
 * lineWidth wide around the text's position. The band is shifted right for left-anchored text and
 * left for right-anchored text, so it covers the side the text extends toward. It is a fixed 2
 * units tall, and useLineWidth is not read here.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class TextMeshExtra : MonoBehaviour
{
    [HideInInspector]
    public float lineWidth;
    [HideInInspector]
    public bool useLineWidth;

    private void OnDrawGizmosSelected()
    {
        TextMesh textMesh = GetComponent<TextMesh>();
        if (textMesh == null)
        {
            return;
        }

        float lineHeight = 2f;

        Vector3 top = transform.up * lineHeight * 0.5f;
        Vector3 bottom = -transform.up * lineHeight * 0.5f;
        Vector3 left = -transform.right * lineWidth * 0.5f;
        Vector3 right = transform.right * lineWidth * 0.5f;


        Vector3 position = transform.position;
        if (textMesh.anchor == TextAnchor.UpperLeft || textMesh.anchor == TextAnchor.MiddleLeft || textMesh.anchor == TextAnchor.LowerLeft)
        {
            position += right;
        }
        else if (textMesh.anchor == TextAnchor.UpperRight || textMesh.anchor == TextAnchor.MiddleRight || textMesh.anchor == TextAnchor.LowerRight)
        {
            position += left;
        }


        Gizmos.color = Color.green;
        Gizmos.DrawLine(position + left + top, position + left + bottom);
        Gizmos.DrawLine(position + right + top, position + right + bottom);
    }
}
