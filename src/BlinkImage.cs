/*
 * Blinks a serialized Image in a coroutine, 0.6 seconds on then 0.4 seconds off per cycle; Show
 * runs up to int.MaxValue cycles, Blink a given count.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BlinkImage : MonoBehaviour {
    [SerializeField]
    Image image;

    IEnumerator BlinkLoop(int time = int.MaxValue) {
        for(int i = 0; i < time; ++i) {
            image.enabled = true;
            yield return new WaitForSeconds(0.6f);
            image.enabled = false;
            yield return new WaitForSeconds(0.4f);
        }
    }

    public void Show() {
        gameObject.SetActive(true);
        StartCoroutine(BlinkLoop());
    }

    public void Blink(int time) {
        gameObject.SetActive(true);
        StartCoroutine(BlinkLoop(time));
    }

    /// <summary>
    /// Deactivating the GameObject also stops its running coroutines.
    /// </summary>
    public void Hide() {
        gameObject.SetActive(false);
    }
}
