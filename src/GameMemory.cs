/*
 * Runs a memory card game: it picks a grid that the loaded words can fill with distinct pairs,
 * lays out shuffled pairs in a coroutine, and counts the matches the cards report until the board
 * is won and rebuilt. A rebuild request is ignored while one is running, and the board stays
 * locked from the request until the new cards are in place. The plus and minus buttons step
 * through the grid sizes and are dimmed while locked or at either end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class GameMemory : GameSettings {

    private string partName = "MemoryGamePart";
    public RectTransform spawnPoint;
    GameObject partReference;
    public Sprite cardFrontSprite;
    public Sprite[] cardBackSprites = new Sprite[0];
    public float entryAnimationSpeed = 2;
    public float winAnimationDuration = 2;
    public float alphaValue = 0.4f;

    public MemoryGamePart firstTurned;
    public MemoryGamePart secondTurned;

    private float spacing = 0.1f;
    private List<MemoryGamePart> parts = new List<MemoryGamePart>();

    private int currentSetup = 1;
    /// <summary>
    /// Columns by rows for each grid size; the pair count is half the product, e.g. 4 by 3 gives 12
    /// cards and 6 pairs.
    /// </summary>
    Point[] setups = new Point[] {
        new Point(3,2),
        new Point(4,3),
        new Point(6,4),
        new Point(8,5)
    };

    public Image[] minusBtn;
    public Image[] plusBtn;
    public Text loading;
    public int pairsRemaining = 0;
    bool rebuilding = false;

    protected override void StartGame() {
        base.StartGame();
        partReference = ResourcesManager.Load<GameObject>(AssetsPath.Objects, partName, -1);
        // Steps down to the largest grid the words can fill with distinct pairs.
        while (currentSetup > 0 && setups[currentSetup].x * setups[currentSetup].y / 2 > objectParts.Count)
            currentSetup--;
        Rebuild(currentSetup);
    }

    /// <summary>
    /// Schedules particles at 0.4 s and voice at 0.6 s, then unlocks and rebuilds the same grid
    /// after winAnimationDuration.
    /// </summary>
    public void PlayWinAnimation() {
        Invoke("PlayWinAnimationParticles", 0.4f);
        Invoke("PlayWinAnimationAudio", 0.6f);
        Invoke("UnlockBoard", winAnimationDuration);
        Invoke("Rebuild", winAnimationDuration);
    }

    public void PlayWinAnimationParticles() {
        ExplosionAnimation.Play();
    }

    public void PlayWinAnimationAudio() {
        UIEventHelper.instance.PlaySoundLocalized("very_good");
    }

    public void SetMinusAlpha(bool state) {
        // Enabled buttons are fully opaque and disabled ones use alphaValue; a color is written
        // only when its alpha changes.
        float alpha = state ? 1 : alphaValue;
        for(int i=0; i<minusBtn.Length; i++) {
            if(minusBtn[i] != null) {
                Color newColor = minusBtn[i].color;
                if(newColor.a != alpha) {
                    newColor.a = alpha;
                    minusBtn[i].color = newColor;
                }
            }
        }
    }

    public void SetPlusAlpha(bool state) {
        float alpha = state ? 1 : alphaValue;
        for(int i = 0; i < plusBtn.Length; i++) {
            if(plusBtn[i] != null) {
                Color newColor = plusBtn[i].color;
                if(newColor.a != alpha) {
                    newColor.a = alpha;
                    plusBtn[i].color = newColor;
                }
            }
        }
    }

    /// <summary>
    /// A locked board dims both buttons; otherwise minus is dimmed at the smallest grid and plus at
    /// the largest.
    /// </summary>
    public void UpdateBtnStates(bool state) {
        if(state) {
            SetMinusAlpha(false);
            SetPlusAlpha(false);
        } else if(currentSetup == 0) {
            SetMinusAlpha(false);
            SetPlusAlpha(true);
        } else if(currentSetup == setups.Length-1) {
            SetMinusAlpha(true);
            SetPlusAlpha(false);
        } else {
            SetMinusAlpha(true);
            SetPlusAlpha(true);
        }
    }

    public void SetBoardLock(bool state) {
        UpdateBtnStates(state);
    }

    /// <summary>
    /// Called by a card for each matched pair; the last pair locks the board and starts the win
    /// sequence.
    /// </summary>
    public void CardMatch() {
        pairsRemaining--;
        UIEventHelper.instance.PlaySound("fx_memoryMatch");
        if(pairsRemaining <= 0) {
            LockBoard();
            PlayWinAnimation();
        }
    }

    public void RebuildPlus() {
        // Grows only when a next grid exists and its pair count fits within the words in
        // objectParts.
        if (currentSetup + 1 < setups.Length && setups[currentSetup + 1].x * setups[currentSetup + 1].y / 2 <= objectParts.Count) {
            Rebuild(currentSetup + 1);
        }
    }

    public void RebuildMinus() {
        if (currentSetup -1 >= 0) {
            Rebuild(currentSetup - 1);
        }
    }

    public void Rebuild() {
        Rebuild(currentSetup);
    }

    public void Rebuild(int setup) {
        if(!rebuilding) {
            LockBoard();
            rebuilding = true;
            StartCoroutine(Rebuilding(setup));
        }
    }

    IEnumerator Rebuilding(int setup) {
        // The first build has no old cards, so entryTime is zero and the loading fade is skipped.
        bool firstTime = parts.Count == 0;
        while(parts.Count > 0){
            parts[0].Deactivate();
            parts.RemoveAt(0);
        }
        firstTurned = null;
        secondTurned = null;
        int cardBack = Random.Range(0, cardBackSprites.Length);
        currentSetup = setup;
        Point curr = setups[currentSetup];
        // Widens the board to the grid's aspect ratio at its current height, e.g. height 600 with
        // 4 by 3 gives width 800; offset then points at its top-left corner.
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.y*(curr.x/(float)curr.y),rectTransform.sizeDelta.y);
        Vector2 offset = new Vector2(-rectTransform.sizeDelta.x, rectTransform.sizeDelta.y) * 0.5f;
        int count = curr.x*curr.y;
        // Drops an odd last cell so every card has a partner.
        if(count%2!=0) {
            count--;
        }
        pairsRemaining = count / 2;
        int[] pool = GeneratePool(pairsRemaining);
        // Gaps are a spacing fraction of a cell; with 800 by 600 and 4 by 3, the margin is 16 by
        // 15 and each card is 180 by 180.
        Vector2 margin = new Vector2(rectTransform.sizeDelta.x / (curr.x + 1), rectTransform.sizeDelta.y / (curr.y + 1))*spacing;
        Vector2 partSize = new Vector2((rectTransform.sizeDelta.x-margin.x*(curr.x+1))/curr.x, (rectTransform.sizeDelta.y-margin.y*(curr.y+1))/curr.y);
        float entryTime = Mathf.Abs((firstTime ? 0 : 1/entryAnimationSpeed));
        // The label stays hidden for 0.4 of entryTime and then fades in over entryTime, e.g. 0.2 s
        // then 0.5 s at entryAnimationSpeed 2.
        float storedTime = Time.time + entryTime * 0.4f;
        while (gameObject != null) {
            float delta = Mathf.Clamp(Time.time - storedTime, 0, entryTime);
            Color newColor = loading.color;
            newColor.a = (entryTime == 0 ? 0 : delta / entryTime);
            loading.color = newColor;
            if(newColor.a == 1 || entryTime == 0) {
                break;
            }
            yield return new WaitForEndOfFrame();
        }
        for (int i=0; i< count; i++) {
            Vector2 pos = Vector2.zero;
            // Cells fill row by row from 1-based coordinates; card (1,1) centers at margin plus
            // half a card, 106 by 105 in the example above, before y is flipped downward and the
            // position is shifted from the board's top-left corner.
            Point coord = new Point(i % curr.x+1, i / curr.x+1);
            pos.x = margin.x * (coord.x) + partSize.x*0.5f*(coord.x * 2 - 1);
            pos.y = margin.y * (coord.y) + partSize.y * 0.5f*(coord.y * 2 - 1);
            GameObject obj = Instantiate(partReference);
            RectTransform rect = obj.GetComponent<RectTransform>();
            rect.SetParent(rectTransform.parent);
            rect.sizeDelta = partSize;
            rect.localScale = Vector3.one;
            rect.anchorMin = Vector2.one * 0.5f;
            rect.anchorMax = Vector2.one * 0.5f;
            rect.anchoredPosition = new Vector2(pos.x, -pos.y) + offset + rectTransform.anchoredPosition;
            MemoryGamePart tempPart = obj.GetComponent<MemoryGamePart>();
            parts.Add(tempPart);
            // Earlier cards get a larger time skip, (count - i) * 0.002, so their entry curve
            // starts further along.
            tempPart.Set(this, pool[i], spawnPoint, cardFrontSprite, cardBackSprites[cardBack], (count - i) * 0.002f, entryAnimationSpeed);
            tempPart.Activate();
        }
        // Once all cards are placed, the label fades back out over entryTime, and then the board
        // unlocks.
        storedTime = Time.time;
        while (gameObject != null) {
            float delta = Mathf.Clamp(Time.time - storedTime, 0, entryTime);
            Color newColor = loading.color;
            newColor.a = 1f-((entryTime == 0 ? 1 : delta / entryTime));
            loading.color = newColor;
            if (newColor.a == 0 || entryTime == 0) {
                break;
            }
            yield return new WaitForEndOfFrame();
        }
        UnlockBoard();
        rebuilding = false;
        yield break;
    }
    void LockBoard() {
        SetBoardLock(true);
    }
    void UnlockBoard() {
        ResourcesManager.Clear();
        SetBoardLock(false);
    }

    /// <summary>
    /// Shuffles all word indices, takes the first uniques as pair words, writes each twice and
    /// shuffles again; with uniques 3 the result is a shuffle of a,b,c,a,b,c.
    /// </summary>
    int[] GeneratePool(int uniques) {
        int[] pool = new int[objectParts.Count];
        int[] parts = new int[uniques*2];
        for(int i=0; i<pool.Length; i++) {
            pool[i] = i;
        }
        for (int i = 0; i < pool.Length; i++) {
            int temp = pool[i];
            int randomIndex = Random.Range(0, pool.Length);
            pool[i] = pool[randomIndex];
            pool[randomIndex] = temp;
        }
        for(int i=0; i<parts.Length; i++) {
            parts[i] = pool[i%uniques];
        }
        for (int i = 0; i < parts.Length; i++) {
            int temp = parts[i];
            int randomIndex = Random.Range(0, parts.Length);
            parts[i] = parts[randomIndex];
            parts[randomIndex] = temp;
        }
        return parts;
    }

    public void RemovePart(int wordIndex) {
        // Wraps the index into range, e.g. with 10 entries 23 becomes 3 and -1 becomes 9.
        while(wordIndex >= objectParts.Count) {
            wordIndex -= objectParts.Count;
        }
        while(wordIndex < 0) {
            wordIndex += objectParts.Count;
        }
        if (objectParts[wordIndex] != null) {
            Destroy(objectParts[wordIndex].gameObject);
        }
    }
}
