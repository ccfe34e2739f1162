/*
 * Extension methods that shorten common UI edits, each writing back a changed copy of a
 * value-typed property. It also adds a random pick from a list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class ComponentExtensions
{
    public static void SetActive(this Component component, bool value)
    {
        component.gameObject.SetActive(value);
    }

    /// <summary>
    /// Keeps the colour and changes only its alpha.
    /// </summary>
    public static void SetAlpha(this Graphic graphic, float alpha)
    {
        var color = graphic.color;
        // The color is a struct copy, so the change only takes effect when it is assigned back.
        color.a = alpha;
        graphic.color = color;
    }

    public static void SetAnchoredPosX(this RectTransform rectTransform, float x)
    {
        // A new vector is built because anchoredPosition returns a copy; y is kept.
        rectTransform.anchoredPosition = new Vector2(x, rectTransform.anchoredPosition.y);
    }

    public static void SetAnchoredPosY(this RectTransform rectTransform, float y)
    {
        rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, y);
    }

    public static float GetAnchoredPosY(this RectTransform rectTransform)
    {
        return rectTransform.anchoredPosition.y;
    }

    public static void SetSizeDeltaY(this RectTransform rectTransform, float y)
    {
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, y);
    }
}

public static class ListExtensions
{
    /// <summary>
    /// A uniformly chosen element; an empty list throws.
    /// </summary>
    public static T Random<T>(this IList<T> list)
    {
        // The int overload of Range excludes its maximum, so indices run from 0 to Count - 1, e.g.
        // 0 to 2 for three items.
        return list[UnityEngine.Random.Range(0, list.Count)];
    }
}
