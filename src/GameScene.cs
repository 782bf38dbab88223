/*
 * Runs a missing-letter word game in which one word from a text asset is drawn per level, one
 * letter is hidden, and five letter options are laid out across the lower screen. A tap is checked
 * against the hidden letter, then against any listed word the tapped letter would spell. A right
 * answer resets the timer and animates into the next level, and a wrong one costs time. A
 * coroutine ticks once a second; at zero it shows the time-out and game-over panels, stores the
 * best score and shows an ad.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using DG.Tweening;

using TMPro;

public class GameScene : MonoBehaviour
{
    public TextAsset texAsset;
    public GameObject letterPrefab;
    public GameObject optPrefab;
    public GameObject optBgPrefab;
    public GameObject thumbPrefab;
    public GameObject handPrefab;
    public GameObject pGuide;
    public GameObject pTimeOut;
    public GameObject pGameOver;
    public Text textMissingWord;

    public Text textTimeCount;
    public Text textLevel;
    public Text textResultBest;
    public Text textResultScore;

    public static GameScene Inst;

    /// <summary>
    /// Seconds allowed per word; timeCount is reset to this on each right answer and lowered on
    /// each wrong one.
    /// </summary>
    private float MAX_TIME=12;
    private float timeCount=12;

    private string[] wordArr;
    private List<string> currWordLst;
    private string currWord;
    /// <summary>
    /// Lower-case letters; GenOptLetter upper-cases them to match the upper-cased words.
    /// </summary>
    private string[] alphabet={"a","b","c","d","e","f","g","h","i","j","k","l","m","n","o","p","q","r","s","t","u","v","w","x","y","z"};

    private List<GameObject> instLetterLst;
    private List<GameObject> instOptLst;
    private List<GameObject> instOptBgLst;
    private GameObject instHand;

    private float designWidth;

    /// <summary>
    /// Cleared on every hit so a second tap can't act during the animation; set again by NewLevel
    /// or after the wrong-answer tween.
    /// </summary>
    private bool touchAllowed=true;
    private int score=0;     
    /// <summary>
    /// Index of the hidden letter in currWord.
    /// </summary>
    private int currIndex;
    private bool gameEnded=false;

    void Awake() {
        Application.targetFrameRate = 60;
        // Half the screen height over 100 gives one world unit per 100 pixels, e.g. a 1920 px tall
        // screen gives size 9.6.
        Camera.main.orthographicSize = ((float)Screen.height / 100) / 2;

        if (Inst == null)
            Inst = this;
        else if (Inst != this)
            Destroy(this.gameObject);
    }

    void Start() {
        // wordArr keeps the full list for CheckMore and for refilling, while currWordLst shrinks
        // as words are drawn.
        currWordLst = ReadAllLines(texAsset);
        wordArr = new string[currWordLst.Count];
        for (int i = 0; i < currWordLst.Count; i++)
            wordArr[i] = currWordLst[i];

        NewLevel();

        // The interstitial is requested at the start so it has time to load before game over.
        StartCoroutine(CountDown(1));

        Common.AdsInterRequest();
    }

    IEnumerator CountDown(float waitTime) {
        while (!gameEnded)
        {
            yield return new WaitForSeconds(waitTime);
            
            timeCount--;
            if (timeCount <= 0)
            {
                gameEnded = true;
                touchAllowed = true;
                UpdateText(textTimeCount, "0");
                StartCoroutine(TimeOut(1));
            }
            else {
                UpdateText(textTimeCount, timeCount.ToString());
            }
        }
    }

    void NewLevel() {
        // score is the level number and is raised before the level is played, so the level left
        // unfinished at time-out is counted.
        score++;
        UpdateText(textLevel, "LEVEL " + score.ToString());
        touchAllowed = true;

        if (currWordLst.Count > 0)
        {
            //gen word
            int index = RndInt(0, currWordLst.Count);
            currWord = currWordLst[index];
            currWordLst.RemoveAt(index);
            Debug.Log(currWord);

            //gen pos
            List<Vector2> posLst = GetPos(currWord.Length, Screen.height*0.75f, ref designWidth);

            //inst letter
            instLetterLst = new List<GameObject>();
            // The int Range excludes its end, so the last letter is never hidden; a 5-letter word
            // hides an index from 0 to 3.
            currIndex = RndInt(0, currWord.Length-1);
            for (int i = 0; i < currWord.Length; i++)
            {
                string _letter = currWord[i].ToString();
                if (currIndex == i) {
                    _letter = "_";
                }
                instLetterLst.Add(InstGO(letterPrefab, posLst[i], designWidth, _letter, 10));
            }

            //inst opt
            instOptLst = new List<GameObject>();
            instOptBgLst = new List<GameObject>();
            
            int optCount = 5;
            float dw = 1;

            List<Vector2> posOptLst = GetOptPos(optCount, ref dw);
            // One option is the correct letter; the others are distinct random letters.
            List<string> optLetLst = GenOptLetter(currWord[currIndex].ToString(), optCount);
            for (int i = 0; i < optCount; i++)
            {
                instOptBgLst.Add(InstGO(optBgPrefab, posOptLst[i],dw, 9));
                instOptLst.Add(InstGO(optPrefab, posOptLst[i], dw, optLetLst[i], 20));
                // The name encodes index and letter, e.g. "2_K"; Update splits it on '_' to read
                // both back.
                instOptLst[i].name = i.ToString()+"_"+optLetLst[i];
            }

            // On the first level only, a pulsing hand points at the correct option.
            if (score == 1)
            {
                int indexCorrect = 0;
                for (int i = 0; i < optLetLst.Count; i++)
                {
                    if (string.Compare(currWord[currIndex].ToString(), optLetLst[i]) == 0)
                    {
                        indexCorrect = i;
                        break;
                    }
                }
                HandGuide(posOptLst[indexCorrect]);
            }
        }
        else {
            // When every word has been used, the increment is undone, the list is refilled from
            // wordArr and a word is drawn again, so words repeat only after the whole list has
            // been used.
            score--;
            copyLst();
            NewLevel();
        }
    }

    void HandGuide(Vector2 pos) {
        // The position goes to screen space so the half-width pixel offset can move the hand below
        // the option, then back to world space.
        pos = Camera.main.WorldToScreenPoint(pos);
        pos.y -= designWidth / 2;
        pos= Camera.main.ScreenToWorldPoint(pos);
        instHand = InstGO(handPrefab, pos, designWidth, 100);
        instHand.transform.DOScale(new Vector2(2, 2), 0.5f).SetLoops(-1, LoopType.Yoyo);
    }

    List<string> GenOptLetter(string firstLetter, int max)
    {
        List<string> retLst = new List<string>();
        retLst.Add(firstLetter);

        List<string> tempLetterLst = new List<string>();
        for (int i = 0; i < alphabet.Length; i++)
        {
            tempLetterLst.Add(alphabet[i].ToUpper());
        }
        // Words are upper-cased, so the correct letter matches and is removed, which keeps the
        // wrong options different from it.
        tempLetterLst.Remove(firstLetter);

        for (int i = 0; i < max - 1; i++)
        {
            int rndIndex = RndInt(0, tempLetterLst.Count);
            retLst.Add(tempLetterLst[rndIndex]);
            tempLetterLst.RemoveAt(rndIndex);
        }

        //shuffle 
        for (int i = 0; i < retLst.Count; i++)
        {
            int rndIndexA = RndInt(0, retLst.Count);
            int rndIndexB = RndInt(0, retLst.Count);
            string tempLetter = retLst[rndIndexA];
            retLst[rndIndexA] = retLst[rndIndexB];
            retLst[rndIndexB] = tempLetter;
        }

        return retLst;
    }

    void copyLst()
    {
        for (int i = 0; i < wordArr.Length; i++)
            currWordLst.Add(wordArr[i]);
    }

    List<Vector2> GetOptPos(int num, ref float _dw)
    {
        List<Vector2> posLst = new List<Vector2>();
        // Each option is a seventh of the screen width with equal gaps around all five; at 1080
        // px, designW is 154 (integer division) and spacing is (1080 - 770) / 6 ≈ 51.7.
        float designW = Screen.width / 7;
        _dw = designW;
        float spacing = (Screen.width- (designW * num)) / (num + 1); 
        float _y = 0.30f *  Screen.height;
        float _x=(-designW/2);
        for (int i = 0; i < num; i++)
        {
            _x += (designW + spacing);
            posLst.Add(Camera.main.ScreenToWorldPoint(new Vector2(_x, _y)));
        }
        return posLst;
    }

    List<Vector2> GetPos(int length, float y, ref float _dw)
    {
        List<Vector2> posLst = new List<Vector2>();
        float rate = 0.03f;
        // Up to seven letters each take a seventh of 97% of the width, and longer words shrink to
        // fit (11 letters at 1080 px give about 95 px each); sx is the left margin that centres
        // the row.
        float designW = Screen.width * (1.0f - rate) / 7;
        if (length > 7)
        {
            designW = Screen.width * (1.0f - rate) / length;
        }
        _dw = designW;

        float sx = (Screen.width - designW * length) / 2;

        float _x = sx-(designW/2);
        for (int i = 0; i < length; i++)
        {
            _x += designW;
            posLst.Add(Camera.main.ScreenToWorldPoint(new Vector2(_x, y)));
        }

        return posLst;
    }

    void Update() {
        if (!gameEnded)
        {
            if (touchAllowed)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    // A ray with zero direction hits whatever 2D collider lies under the tap
                    // point.
                    RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
                    if (hit)
                    {
                        if (score == 1 && instHand != null)
                        {
                            Destroy(instHand);
                        }

                        touchAllowed = false;

                        ClickSound();
                        string[] arr = hit.transform.name.Split('_');
                        int index = int.Parse(arr[0]);

                        if (currWord[currIndex].ToString() == arr[1])
                        {
                            RightChoice(index);
                        }
                        else if(CheckMore(arr[1]))
                        {
                            RightChoice(index);
                        }
                        else {
                            // The option flies to the gap and back as two yoyo loops; taps reopen
                            // and the wrong sound plays once the round trip ends.
                            instOptLst[index].transform.DOMove(instLetterLst[currIndex].transform.position, 0.5f).OnComplete(() =>
                             {
                                 touchAllowed = true;
                                 WrongSound();
                             }).SetLoops(2, LoopType.Yoyo);
                            instOptLst[index].transform.DOLocalRotate(new Vector3(0, 0, 180), 0.5f).SetLoops(2, LoopType.Yoyo);
                            // This costs (int)(0.4 × 12) = 4 seconds; the countdown catches a
                            // value at or below zero on its next tick.
                            timeCount-=(int)(0.4f*MAX_TIME);
                        }
                    }
                }
            }
        }
    }

    bool CheckMore(string _letter)
    {
        bool retVal = false;
        string word = string.Empty;
        // Builds the word with the chosen letter in the gap, then searches the full list,
        // comparing lengths first.
        for (int i = 0; i < currWord.Length; i++) {
            if (i == currIndex)
                word += _letter;
            else
                word += currWord[i].ToString();
        }
        Debug.Log("check more : " + word);

        for (int i = 0; i < wordArr.Length; i++) {
            if (wordArr[i].Length == word.Length)
            {
                if (string.Compare(wordArr[i], word) == 0)
                {
                    retVal = true;
                    break;
                }
            }
        }

        return retVal;
    }

    void RightChoice(int index)
    {
        GameObject instGo = instOptLst[index];
        float timeMove = 0.3f;
        // After the 0.3 s flight the option is hidden, the gap gets the real letter and NextStep
        // clears the board; the timer resets at once rather than after the flight.
        instOptLst[index].transform.DOMove(instLetterLst[currIndex].transform.position, timeMove).OnComplete(() =>
        {
            instGo.SetActive(false);
            instLetterLst[currIndex].GetComponentInChildren<TextMeshPro>().text=currWord[currIndex].ToString();
            NextStep();
            RightSound();
        });
        instOptLst[index].transform.DOLocalRotate(new Vector3(0, 0, 180), timeMove);
        timeCount = MAX_TIME;
        UpdateText(textTimeCount, timeCount.ToString());
    }

    void NextStep()
    {        
        float timeScaleOut = 0.2f;
        for (int i = 0; i < instLetterLst.Count; i++)
        {
            ScaleAndRot(instLetterLst[i], timeScaleOut);
        }
        for (int i = 0; i < instOptLst.Count; i++)
        {
            ScaleAndRot(instOptLst[i], timeScaleOut);
            ScaleAndRot(instOptBgLst[i], timeScaleOut);
        }
        // The lists are cleared at once; each scale-out tween has its own reference and destroys
        // its object when it finishes.
        instLetterLst.Clear();
        instOptLst.Clear();
        instOptBgLst.Clear();

        Vector2 posThumb = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width / 2f, Screen.height / 2f));
        GameObject instThumb = InstGO(thumbPrefab, posThumb, designWidth, 20);
        
        // Four yoyo loops of 0.4 s make the thumb grow and shrink over 1.6 s before the next level
        // is built.
        instThumb.transform.DOScale(new Vector2(2, 2), timeScaleOut*2).OnComplete(() =>
        {
            Destroy(instThumb);
            NewLevel();
        }).SetLoops(4, LoopType.Yoyo);
    }

    void ScaleAndRot(GameObject inst,float time) {
        inst.transform.DOScale(new Vector2(0.1f, 0.1f), time).OnComplete(() =>
        {
            Destroy(inst);
        });
        inst.transform.DOLocalRotate(new Vector3(0, 0, 180), time);
    }

    List<string> ReadAllLines(TextAsset textFile)
    {
        List<string> retLst = new List<string>();
        // Keeps lines of 3 to 11 characters, with line breaks removed and letters upper-cased;
        // other lines are skipped.
        string[] str = textFile.text.Split('\n');
        for (int i = 0; i < str.Length; i++)
        {
            str[i] = str[i].Replace("\n", string.Empty).Replace("\r", string.Empty);
            if (str[i].Length >= 3 && str[i].Length <= 11)
            {
                retLst.Add(str[i].ToUpper());
            }
        }
        return retLst;
    }

    int RndInt(int start, int end) {
        return UnityEngine.Random.Range(start, end);
    }

    GameObject InstGO(GameObject _go, Vector2 pos, float dw, int zOrder) {
        GameObject instGO = Instantiate(_go, pos, Quaternion.identity);
        // The scale is dw divided by the sprite's rect width, e.g. 154 / 200 = 0.77.
        float scaleXY = dw / instGO.GetComponent<SpriteRenderer>().sprite.rect.width;
        instGO.transform.localScale = new Vector2(scaleXY, scaleXY);
        instGO.GetComponent<SpriteRenderer>().sortingOrder = zOrder;

        return instGO;
    }

    GameObject InstGO(GameObject _go, Vector2 pos, float dw, string str, int zOrder)
    {
        GameObject instGO = InstGO(_go, pos, dw, zOrder);

        // The text is drawn one sorting order above its sprite so it stays visible.
        instGO.GetComponentInChildren<TextMeshPro>().sortingOrder = zOrder+1;
        instGO.GetComponentInChildren<TextMeshPro>().text = str;

        return instGO;
    }

    IEnumerator TimeOut(float waitTime) {
        yield return new WaitForSeconds(waitTime);
        pTimeOut.SetActive(true);

        StartCoroutine(GameOver(1));
    }

    IEnumerator GameOver(float waitTime) {
        yield return new WaitForSeconds(waitTime);

        pGameOver.SetActive(true);

        // The stored best score is raised only when this score beats it.
        int best = Common.GetInt(Common.KEY_BEST);
        if (best < score)
        {
            best = score;
            Common.SetInt(Common.KEY_BEST, best);
        }

        UpdateText(textResultBest, best.ToString());
        UpdateText(textResultScore, score.ToString());

        UpdateText(textMissingWord, "The missing word: "+currWord);
        Common.ShowAds();
    }

    #region other
    void WrongSound()
    {
        Common.WrongSound();
    }

    void RightSound()
    {
        Common.RightSound();
    }

    void ClickSound()
    {
        Common.ClickSound();
    }

    void UpdateText(Text txt,string s)
    {
        txt.text = s;
    }
    #endregion

    #region events
    public void BtnRate()
    {
        Common.ClickSound();
        Common.Rate();
    }

    public void BtnRestart()
    {
        Common.ClickSound();
        // Reloading the scene rebuilds the board and restarts the timer through Start.
        SceneManager.LoadScene("GameScene");
    }
    #endregion
}
