/*
 * Draws small icons (a close cross, or a chevron pointing left, down or right) as solid triangles
 * in the graphic's own color. SetShape stores the shape and marks the vertices dirty, so the UI
 * rebuilds the mesh and OnPopulateMesh emits two strokes through AddStroke.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CraftFilter
{
    internal sealed class ControlIcon : UnityEngine.UI.MaskableGraphic
    {
        /// <summary>
        /// Half the stroke width, so strokes are 1.7 units wide.
        /// </summary>
        private const float HalfStroke = 0.85f;

        private IconShape shape;

        public void SetShape(IconShape value)
        {
            shape = value;
            SetVerticesDirty();
        }

        protected override void OnPopulateMesh(VertexHelper mesh)
        {
            mesh.Clear();
            Vector2 center = GetPixelAdjustedRect().center;
            if (shape == IconShape.Close)
            {
                AddStroke(mesh, center + new Vector2(-3.5F, -3.5F), center + new Vector2(3.5F, 3.5F));
                AddStroke(mesh, center + new Vector2(-3.5F, 3.5F), center + new Vector2(3.5F, -3.5F));
                return;
            }
            // ChevronLeft and any other value fall through to left.
            Vector2 towardArm = shape == IconShape.ChevronDown ? Vector2.down
                : shape == IconShape.ChevronRight ? Vector2.right
                : Vector2.left;
            Vector2 apex = center + towardArm * 2.25F;
            Vector2 arm = center - towardArm * 2.25F;
            Vector2 sideArm = Vector2.Perpendicular(towardArm) * 4.5F;
            // The stroke meets towardArm at 45 degrees, so this offset's distance across the
            // stroke is 0.85·√2·sin45° = 0.85, the normal half-width. Both strokes share it, so
            // their ends meet at the apex.
            Vector2 apexJoin = -towardArm * (HalfStroke * Mathf.Sqrt(2F));
            AddStroke(mesh, arm - sideArm, apex, null, apexJoin);
            AddStroke(mesh, apex, arm + sideArm, apexJoin, null);
        }

        private void AddStroke(VertexHelper mesh, Vector2 start, Vector2 end, Vector2? startJoin = null, Vector2? endJoin = null)
        {
            Vector2 stroke = Vector2.Perpendicular(end - start).normalized * HalfStroke;
            Vector2 sJoin = startJoin ?? stroke;
            Vector2 eJoin = endJoin ?? stroke;
            // Indices are offset from existing vertices, so several strokes can share one mesh.
            int c = mesh.currentVertCount;
            mesh.AddVert(start + sJoin, color, Vector2.zero);
            mesh.AddVert(end + eJoin, color, Vector2.zero);
            mesh.AddVert(end - eJoin, color, Vector2.zero);
            mesh.AddVert(start - sJoin, color, Vector2.zero);
            mesh.AddTriangle(c, c + 1, c + 2);
            mesh.AddTriangle(c, c + 2, c + 3);
        }
    }

    internal enum IconShape
    {
        Close,
        ChevronLeft,
        ChevronDown,
        ChevronRight
    }
}
