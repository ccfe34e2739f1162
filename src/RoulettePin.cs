/*
 * Plays the roulette movement sound each time something enters a 2D collision with this pin, using
 * the audio manager fetched once at Start.
 */
using Belravio;
using UnityEngine;
using UnityEngine.Audio;
using Belravio.Audio;
using UniRx.Triggers;
using UniRx;

public class RoulettePin : MonoBehaviour {

    // Use this for initialization
    void Start () {
        AudioManager audioManager = ManagerBase<AudioManager>.Instance;
        this.OnCollisionEnter2DAsObservable().Subscribe(_ => {
            audioManager.PlaySE(SE.se_move_roulette);
        });
    }
}
