/*
 * A mesh effect that multiplies each text vertex colour by a blend of two colours, chosen from the
 * vertex's corner and the angle.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/Effects/Text Gradient")]
public class UITextGradient : BaseMeshEffect
{
    public Color m_color1 = Color.white;
    public Color m_color2 = Color.white;

    [Range(-180, 180)]
    public float m_angle = 0f;
    public override void ModifyMesh(VertexHelper vh)
    {
        if (!enabled)
            return;

        var rect = graphic.rectTransform.rect;

        var dir = UIGradientUtils.RotationDir(m_angle);

        UIGradientUtils.Matrix2x3 localPositionMatrix = UIGradientUtils.LocalPositionMatrix(new Rect(0, 0, 1, 1), dir);

        UIVertex vertex = new UIVertex();
        for (int i = 0; i < vh.currentVertCount; i++)
        {
            vh.PopulateUIVertex(ref vertex, i);

            // The corner comes from i % 4, so each four-vertex glyph quad gets its own copy of the
            // gradient rather than one gradient spanning the whole text.
            var position = UIGradientUtils.VerticePositions[i % 4];
            var localPos = localPositionMatrix * position;

            // A y of 0 gives m_color2 and a y of 1 gives m_color1. Multiplying keeps the text's
            // own colour and alpha.
            vertex.color *= Color.Lerp(m_color2, m_color1, localPos.y);
            vh.SetUIVertex(vertex, i);
        }
    }
}
