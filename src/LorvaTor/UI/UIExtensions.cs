using UnityEngine;
using UnityEngine.UI;

namespace LorvaTor.UI
{
    public static class UIExtensions
    {
        public static void SetAlpha(this Graphic graphic, float alpha)
        {
            var color = graphic.color;
            color.a = alpha;
            graphic.color = color;
        }

        /// <summary>
        /// Position of the rect on the screen, from (0, 0) at the bottom left to (1, 1) at the top right
        /// </summary>
        public static Vector2 ViewportPosition(this RectTransform rectTransform)
        {
            Vector3 position = rectTransform.position;
            return new Vector2(position.x / Screen.width, position.y / Screen.height);
        }
    }
}
