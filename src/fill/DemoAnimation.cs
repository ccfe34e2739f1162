/*
 * On Start, rotates itself by the next angle from the list 0, 180, 90, 270 degrees. It then tints
 * every listed image one random color at 0.4 alpha and plays the TopDemo animator state.
 */
using UnityEngine;
using UnityEngine.UI;

using Belravio;

using BelravioLegacy;

namespace fill
{
    public class DemoAnimation : MonoBehaviour
    {
        [SerializeField] private GameObject[] objImageDraws;

        private int indexRotationDemo;
        private readonly int[] rotationDemo = new int[] { 0, 180, 90, 270 };

        private void Start()
        {
            ConfigureDemoAnimation();
            GetComponent<Animator>().Play("TopDemo");
        }

        private void ConfigureDemoAnimation()
        {
            int rotation = rotationDemo[indexRotationDemo];
            GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 0, rotation);

            // Each call takes the next angle, wrapping back to 0 after 270.
            indexRotationDemo++;
            if (indexRotationDemo >= rotationDemo.Length)
            {
                indexRotationDemo = 0;
            }

            var panelColor = ColorUtil.GetRandomColor();
            panelColor.a = 0.4f;
            foreach (var item in objImageDraws)
            {
                item.GetComponent<Image>().color = panelColor;
            }
        }
    }
}
