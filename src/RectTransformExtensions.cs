/*
 * Extension methods that place a RectTransform by anchor and pivot presets, either tweened with
 * DOTween or set at once. SetAnchor and SetAnchorDirect share the same preset-to-anchor table.
 * Corner, edge and center presets give equal min and max, a point anchor, while stretch presets
 * spread min and max along one or both axes. The offset becomes anchoredPosition relative to those
 * anchors. SetPivot tweens the pivot to one of nine points.
 */
using UnityEngine;
using DG.Tweening;

public static class RectTransformExtensions
{
    /// <summary>
    /// Starts three tweens at once with the same duration and ease; only the anchoredPosition tween
    /// is returned, so controlling or awaiting the result does not affect the two anchor tweens.
    /// </summary>
    public static Tween SetAnchor(this RectTransform source, AnchorPresets allign, float offsetX = 0f, float offsetY = 0f, float duration = 1f, Ease ease = Ease.OutCubic)
    {
        // A preset with no case leaves both anchors at (0,0), the same result as BottomLeft.
        Vector2 a_min = Vector2.zero, a_max = Vector2.zero;
        switch (allign)
        {
            case (AnchorPresets.TopLeft):
                a_min = new Vector2(0f, 1f); a_max = new Vector2(0f, 1f); break;
            case (AnchorPresets.TopCenter):
                a_min = new Vector2(0.5f, 1f); a_max = new Vector2(0.5f, 1f); break;
            case (AnchorPresets.TopRight):
                a_min = new Vector2(1f, 1f); a_max = new Vector2(1f, 1f); break;

            case (AnchorPresets.MiddleLeft):
                a_min = new Vector2(0f, 0.5f); a_max = new Vector2(0f, 0.5f); break;
            case (AnchorPresets.MiddleCenter):
                a_min = new Vector2(0.5f, 0.5f); a_max = new Vector2(0.5f, 0.5f); break;
            case (AnchorPresets.MiddleRight):
                a_min = new Vector2(1f, 0.5f); a_max = new Vector2(1f, 0.5f); break;

            case (AnchorPresets.BottomLeft):
                a_min = new Vector2(0f, 0f); a_max = new Vector2(0f, 0f); break;
            case (AnchorPresets.BottonCenter):
                a_min = new Vector2(0.5f, 0f); a_max = new Vector2(0.5f, 0f); break;
            case (AnchorPresets.BottomRight):
                a_min = new Vector2(1f, 0f); a_max = new Vector2(1f, 0f); break;

            // Horizontal stretch spreads x from 0 to 1 at a fixed y; e.g. HorStretchTop spans the
            // parent's full width along its top edge.
            case (AnchorPresets.HorStretchTop):
                a_min = new Vector2(0f, 1f); a_max = new Vector2(1f, 1f); break;
            case (AnchorPresets.HorStretchMiddle):
                a_min = new Vector2(0f, 0.5f); a_max = new Vector2(1f, 0.5f); break;
            case (AnchorPresets.HorStretchBottom):
                a_min = new Vector2(0f, 0f); a_max = new Vector2(1f, 0f); break;

            // Vertical stretch spreads y from 0 to 1 at a fixed x.
            case (AnchorPresets.VertStretchLeft):
                a_min = new Vector2(0f, 0f); a_max = new Vector2(0f, 1f); break;
            case (AnchorPresets.VertStretchCenter):
                a_min = new Vector2(0.5f, 0f); a_max = new Vector2(0.5f, 1f); break;
            case (AnchorPresets.VertStretchRight):
                a_min = new Vector2(1f, 0f); a_max = new Vector2(1f, 1f); break;

            // StretchAll anchors to the whole parent rectangle; the element's size still depends
            // on sizeDelta, which none of these methods change.
            case (AnchorPresets.StretchAll):
                a_min = new Vector2(0f, 0f); a_max = new Vector2(1f, 1f); break;
        }

        // Anchors and position tween together from their current values; with the default OutCubic
        // they move fast at first and settle into the target.
        source.DOAnchorMin(a_min, duration).SetEase(ease);
        source.DOAnchorMax(a_max, duration).SetEase(ease);
        // The offset is measured from the new anchor reference point; e.g. TopRight with offset
        // (-10,-10) ends with the pivot 10 units in from the parent's top-right corner.
        return source.DOAnchorPos(new Vector2(offsetX, offsetY), duration).SetEase(ease);
    }

    /// <summary> Set positions of an UI element directly, with preset anchor and position </summary>
    public static void SetAnchorDirect(this RectTransform source, AnchorPresets allign, float offsetX = 0f, float offsetY = 0f)
    {
        // Same table as SetAnchor, applied instantly with no tweens; unmatched presets also fall
        // back to (0,0).
        Vector2 a_min = Vector2.zero, a_max = Vector2.zero;
        switch (allign)
        {
            case (AnchorPresets.TopLeft):
                a_min = new Vector2(0f, 1f); a_max = new Vector2(0f, 1f); break;
            case (AnchorPresets.TopCenter):
                a_min = new Vector2(0.5f, 1f); a_max = new Vector2(0.5f, 1f); break;
            case (AnchorPresets.TopRight):
                a_min = new Vector2(1f, 1f); a_max = new Vector2(1f, 1f); break;

            case (AnchorPresets.MiddleLeft):
                a_min = new Vector2(0f, 0.5f); a_max = new Vector2(0f, 0.5f); break;
            case (AnchorPresets.MiddleCenter):
                a_min = new Vector2(0.5f, 0.5f); a_max = new Vector2(0.5f, 0.5f); break;
            case (AnchorPresets.MiddleRight):
                a_min = new Vector2(1f, 0.5f); a_max = new Vector2(1f, 0.5f); break;

            case (AnchorPresets.BottomLeft):
                a_min = new Vector2(0f, 0f); a_max = new Vector2(0f, 0f); break;
            case (AnchorPresets.BottonCenter):
                a_min = new Vector2(0.5f, 0f); a_max = new Vector2(0.5f, 0f); break;
            case (AnchorPresets.BottomRight):
                a_min = new Vector2(1f, 0f); a_max = new Vector2(1f, 0f); break;

            case (AnchorPresets.HorStretchTop):
                a_min = new Vector2(0f, 1f); a_max = new Vector2(1f, 1f); break;
            case (AnchorPresets.HorStretchMiddle):
                a_min = new Vector2(0f, 0.5f); a_max = new Vector2(1f, 0.5f); break;
            case (AnchorPresets.HorStretchBottom):
                a_min = new Vector2(0f, 0f); a_max = new Vector2(1f, 0f); break;

            case (AnchorPresets.VertStretchLeft):
                a_min = new Vector2(0f, 0f); a_max = new Vector2(0f, 1f); break;
            case (AnchorPresets.VertStretchCenter):
                a_min = new Vector2(0.5f, 0f); a_max = new Vector2(0.5f, 1f); break;
            case (AnchorPresets.VertStretchRight):
                a_min = new Vector2(1f, 0f); a_max = new Vector2(1f, 1f); break;

            case (AnchorPresets.StretchAll):
                a_min = new Vector2(0f, 0f); a_max = new Vector2(1f, 1f); break;
        }

        source.anchorMin = a_min;
        source.anchorMax = a_max;
        // The position is set after the anchors, so the offset is measured from the new anchors.
        source.anchoredPosition = new Vector2(offsetX, offsetY);
    }


    /// <summary> Tween RectTransform pivot by presets. </summary>
    public static Tween SetPivot(this RectTransform source, PivotPresets preset, float duration = 1f, Ease ease = Ease.OutCubic)
    {
        // Unmatched presets tween to (0,0), the bottom-left pivot.
        Vector2 v = Vector2.zero;
        switch (preset)
        {
            case (PivotPresets.TopLeft):
                v = new Vector2(0f, 1f);
                break;
            case (PivotPresets.TopCenter):
                v = new Vector2(0.5f, 1f);
                break;
            case (PivotPresets.TopRight):
                v = new Vector2(1f, 1f);
                break;

            case (PivotPresets.MiddleLeft):
                v = new Vector2(0f, 0.5f);
                break;
            case (PivotPresets.MiddleCenter):
                v = new Vector2(0.5f, 0.5f);
                break;
            case (PivotPresets.MiddleRight):
                v = new Vector2(1f, 0.5f);
                break;

            case (PivotPresets.BottomLeft):
                v = new Vector2(0f, 0f);
                break;
            case (PivotPresets.BottomCenter):
                v = new Vector2(0.5f, 0f);
                break;
            case (PivotPresets.BottomRight):
                v = new Vector2(1f, 0f);
                break;
        }

        // The pivot is normalized within the element's own rect; because anchoredPosition stays
        // fixed while the pivot moves, the element shifts visually during the tween.
        return source.DOPivot(v, duration).SetEase(ease);
    }
}
