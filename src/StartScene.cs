/*
 * Shows the title screen: the same camera sizing as the game, a title sprite scaled to the screen
 * width that fades in and out forever, and a play button that loads the game scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using DG.Tweening;
using DG.Tweening.Plugins.Options;
using DG.Tweening.Core;

public class StartScene : MonoBehaviour
{
    public GameObject titlePrefab;

    void Awake()
    {
        Application.targetFrameRate = 60;
        Camera.main.orthographicSize = ((float)Screen.height / 100) / 2;
    }

    // Start is called before the first frame update
    void Start()
    {
        Vector2 posTitle = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width / 2f, 0.7f * Screen.height));
        GameObject instTitle = Instantiate(titlePrefab, posTitle, Quaternion.identity);
        // The width follows the screen, e.g. a 750 px sprite on a 1080 px screen gets scale 1 ×
        // 1080 / 750 = 1.44.
        float scaleXY = 750.0f / instTitle.GetComponent<SpriteRenderer>().sprite.rect.width;
        scaleXY *= Screen.width / 750f;
        instTitle.transform.localScale = new Vector2(scaleXY, scaleXY);

        instTitle.GetComponent<SpriteRenderer>().DOFade(0.05f, 2.5f).SetLoops(-1, LoopType.Yoyo);
    }

    public void BtnPlay()
    {
        Common.ClickSound();
        SceneManager.LoadScene("GameScene");
    }
}
