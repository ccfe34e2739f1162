/*
 * Fits an orthographic camera to a panel grid that sits between a bottom banner ad strip and a top
 * header. It turns those pixel heights into viewport fractions, sizes the view so
 * GameConst.MaxPanel.y fills the height that is left, then centers the camera on the given panel
 * matrix.
 */
using BelravioLegacy;
using UnityEngine;
using UnityEngine.UI;

namespace fill {
	public class GameCamera : MonoBehaviour {
		
		[SerializeField] private CanvasScaler canvasScaler;
		
		private const float heightBannerAd = 50f;

		private const float heightHeader = 48f;

		public void SetCameraView(Vector2 matrixPanel)
		{
			var camera = GetComponent<Camera>();
			var displayScale = Singleton<GameManager>.Instance.DisplayResolutionScale;
			// The header height scales with the canvas width ratio, while the ad height uses the
			// display resolution scale.
			var scale = Screen.width/canvasScaler.referenceResolution.x;
			
			var heightAds = heightBannerAd * displayScale;
			var heightHeader = GameCamera.heightHeader * scale;

			var rightBottom = camera.ScreenToViewportPoint(new Vector3(Screen.width, heightAds));
			var rightTop = camera.ScreenToViewportPoint(new Vector3(Screen.width, heightHeader));
			
			// Fraction of the viewport height left after the ad strip and the header; for example,
			// 0.05 and 0.04 leave 0.91.
			var heightGameArea = (1 - rightBottom.y - rightTop.y);
			// ビューポートの高さ
			var heightView = GameConst.MaxPanel.y / heightGameArea;

			camera.orthographicSize = heightView * .5f;

			var newX = matrixPanel.x * .5f;
			// Raises the camera so that the bottom of the grid sits just above the ad strip.
			var newY = camera.orthographicSize - (rightBottom.y * heightView);
			// ヘッダー部分のUI考慮
			newY -= (GameConst.MaxPanel.y - matrixPanel.y) * .5f;
			camera.transform.position = new Vector3(newX, newY, camera.transform.position.z);
			
			var maxWidthView = heightView * camera.aspect;
			// When MaxPanel.x would overflow the view width, orthographicSize is recomputed from
			// the width so that all columns fit.
			if (GameConst.MaxPanel.x > maxWidthView)
			{
				var width = GameConst.MaxPanel.x / camera.aspect;
				camera.orthographicSize = width * .5f;
			}

		}
	}
}
