/*
 * Puts the ending scene in normal time with a hidden, locked cursor, and gives public entry points
 * that pass camera shake, fades and the load of the Credit scene on to other controllers.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.Events
{
    public class EndingEvent : MonoBehaviour
    {
        // シーン開始時処理
        private void Start()
        {
            // Time.timeScale is static and outlives scene loads, so a 0 left by an earlier pause
            // would otherwise freeze scaled-time motion here.
            Time.timeScale = 1;
            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;
        }

        public void CameraShake()
        {
            // カメラを揺らす
            CameraController.CameraShake(5, 5);
        }

        public void FadeOut()
        {
            // フェードアウト
            ColorScreenController.FadeOut();
        }

        public void FadeIn()
        {
            // フェードイン
            ColorScreenController.FadeIn();
        }

        /// <summary>
        /// Loading is asynchronous, so this scene keeps running until Credit is ready.
        /// </summary>
        public void LoadScene()
        {
            // シーン遷移
            SceneManager.LoadSceneAsync("Credit");
        }
    }
}
