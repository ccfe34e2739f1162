/*
 * Opens the shop dialog and plays the select sound each time the serialized coin count element is
 * clicked, with the subscription set up once in Start.
 */
using UnityEngine;
using Belravio;
using Audio = Belravio.Audio;
using UniRx;
using UniRx.Triggers;
using UnityEngine.EventSystems;

public class CoinCountController : MonoBehaviour
{
    [SerializeField] CoinCount coinCount;

	// Use this for initialization
	void Start ()
    {
        coinCount
           .OnClickAsObservable()
           .Subscribe(_ =>
           {
               DialogManager.Instance.ShowShopDialog();
               AudioManager.Instance.PlaySE(Audio.SE.se_select);
           });
    }

}
