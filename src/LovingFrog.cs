/*
 * Plays the mating cutscene: StartAnimations pops three small hearts around the Player, then a big
 * heart grows and bursts, the kissing frogs appear with KISS_START posted, and the heart pulses
 * before ShowGetBaby starts the tadpole stream and posts either CHANCE_TO_GET_MORE_BABY or
 * SHOW_GET_BABY. A SKIP_KISSING event sets the shared skipped flag, which the heart and kissing
 * coroutines poll between waits to jump to a shorter exit that still ends in ShowGetBaby.
 * SHOW_BILLY_LOVING replays only the small-heart pop around the Billy-tagged object. Start must
 * run first to hide the props, build the gradients and cache the tadpole renderers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class LovingFrog : MonoBehaviour, IListener {

    private GameObject player;
    /// <summary>
    /// Indexes 0 to 2 are written when the hearts are placed, so at least three entries are needed.
    /// </summary>
    public GameObject[] popHearts = new GameObject[3];
    public Sprite[] popHeartSprite = new Sprite[4];
    public GameObject heartOne, heartTwo;
    public GameObject gradient;

    /// <summary>
    /// Each gradient ends on the color the next one starts with, and the sixth ends on the first
    /// one's start, so the color loop cycles with no jump.
    /// </summary>
    Gradient[] g = new Gradient[6];
    GradientColorKey[] gck1, gck2, gck3, gck4, gck5, gck6;
    GradientAlphaKey[] gak;

    public GameObject matingFrogs, kissingFrogs;
    public Sprite[] kissingFrogsSprites = new Sprite[3];
    SpriteRenderer kissingFrogsRenderer;

    public List<GameObject> tadpoles = new List<GameObject>();
    public List<GameObject> eachTadpoles = new List<GameObject>();
    List<SpriteRenderer> eachTadpolesSpriteRenderer = new List<SpriteRenderer>();
    public List<Sprite> tadpoleSprites = new List<Sprite>();

    public Vector3 tadpoleStartingPos;
    public Vector3 tadpoleEndingPos;

    /// <summary>
    /// Cleared at the end of ShowGetBaby, so a skip affects only the current cutscene.
    /// </summary>
    bool skipped;
    // Use this for initialization
    void Start()
    {

        GameManager.Instance.AddListener(EVENT_TYPE.SKIP_KISSING, this);
        GameManager.Instance.AddListener(EVENT_TYPE.SHOW_BILLY_LOVING, this);

        skipped = false;

        for(int i = 0; i < popHearts.Length; i++)
        {
            popHearts[i].SetActive(false);
        }
        heartOne.SetActive(false);
        heartTwo.SetActive(false);
        matingFrogs.SetActive(false);
        kissingFrogs.SetActive(false);
        gradient.SetActive(false);

        gck1 = new GradientColorKey[2];
        gck1[0].color = new Color32(253, 73, 103, 255);
        gck1[1].color = new Color32(253, 219, 30, 255);
        // Key times default to 0, so only the end key needs a time; each gradient runs from its
        // start color at 0 to its end color at 1.
        gck1[1].time = 1.0f;

        gck2 = new GradientColorKey[2];
        gck2[0].color = new Color32(253, 219, 30, 255);
        gck2[1].color = new Color32(24, 222, 61, 255);
        gck2[1].time = 1.0f;

        gck3 = new GradientColorKey[2];
        gck3[0].color = new Color32(24, 222, 61, 255);
        gck3[1].color = new Color32(79, 229, 255, 255);
        gck3[1].time = 1.0f;

        gck4 = new GradientColorKey[2];
        gck4[0].color = new Color32(79, 229, 255, 255);
        gck4[1].color = new Color32(29, 129, 252, 255);
        gck4[1].time = 1.0f;

        gck5 = new GradientColorKey[2];
        gck5[0].color = new Color32(29, 129, 252, 255);
        gck5[1].color = new Color32(255, 101, 163, 255);
        gck5[1].time = 1.0f;

        gck6 = new GradientColorKey[2];
        gck6[0].color = new Color32(255, 101, 163, 255);
        gck6[1].color = new Color32(253, 73, 103, 255);
        gck6[1].time = 1.0f;

        gak = new GradientAlphaKey[2];
        gak[0].alpha = 1.0f;
        gak[1].alpha = 1.0f;

        g[0] = new Gradient();
        g[0].SetKeys(gck1, gak);

        g[1] = new Gradient();
        g[1].SetKeys(gck2, gak);

        g[2] = new Gradient();
        g[2].SetKeys(gck3, gak);

        g[3] = new Gradient();
        g[3].SetKeys(gck4, gak);

        g[4] = new Gradient();
        g[4].SetKeys(gck5, gak);

        g[5] = new Gradient();
        g[5].SetKeys(gck6, gak);

        // Cached in the same order as eachTadpoles so TadpoleAnimation can index both lists alike.
        for(int i = 0; i < eachTadpoles.Count; i++)
        {
            eachTadpolesSpriteRenderer.Add(eachTadpoles[i].GetComponent<SpriteRenderer>());
        }

        for(int i = 0; i < tadpoles.Count; i++)
        {
            tadpoles[i].SetActive(false);
        }
    }

    public void StartAnimations()
    {
        // The Player is looked up when the cutscene starts, and one must exist because the heart
        // placement reads its position.
        player = GameObject.FindWithTag("Player");

        StartCoroutine(PopMiniHeartsControl());
    }

    IEnumerator PopMiniHeartsControl()
    {
        // The hearts sit 9 units left and 3.5 up, 8.5 straight up, and 9 right and 6.5 up, with z
        // forced to 0.
        popHearts[0].transform.position = new Vector3(player.transform.position.x - 9.0f, player.transform.position.y + 3.5f, 0f);
        popHearts[1].transform.position = new Vector3(player.transform.position.x, player.transform.position.y + 8.5f, 0f);
        popHearts[2].transform.position = new Vector3(player.transform.position.x + 9.0f, player.transform.position.y + 6.5f, 0f);

        
        for (int i = 0; i < popHearts.Length; i++)
        {
            StartCoroutine(ShowPopHeart(popHearts[i]));
            yield return new WaitForSeconds(0.1f);
        }
        // The hearts start 0.1 s apart, and the big heart begins 1.8 s after the last one starts.
        yield return new WaitForSeconds(1.8f);
        StartCoroutine(ShowBigHeart());
    }

    IEnumerator ShowPopHeart(GameObject popHeart)
    {
        popHeart.SetActive(true);
        // Each 0.5 s rise of 5 units runs three times, matching the sprite cycle below in length.
        popHeart.transform.DOBlendableMoveBy(new Vector3(0.0f, 5.0f, 0.0f), 0.5f).SetEase(Ease.OutCubic).SetLoops(3);
        // The sprite cycle repeats once per popHearts entry, and the second-to-last sprite holds
        // 0.2 s. With four sprites and three hearts that is 3*(0.1+0.1+0.2+0.1) = 1.5 s before the
        // heart hides.
        for (int j = 0; j < popHearts.Length; j++)
        {
            for (int i = 0; i < popHeartSprite.Length; i++)
            {
                if (i == popHeartSprite.Length - 2)
                {
                    popHeart.GetComponent<SpriteRenderer>().sprite = popHeartSprite[i];
                    yield return new WaitForSeconds(0.2f);
                }
                else
                {
                    popHeart.GetComponent<SpriteRenderer>().sprite = popHeartSprite[i];
                    yield return new WaitForSeconds(0.1f);
                }
            }
        }

        popHeart.SetActive(false);
        
    }

    IEnumerator ShowBigHeart()
    {
        heartOne.SetActive(true);
        heartOne.transform.DOScale(new Vector3(0.6f, 0.6f, 1.0f), 0.8f).SetEase(Ease.OutQuad);
        yield return new WaitForSeconds(0.8f);
        // heartOne swells to 7, heartTwo starts growing to 8 after 0.5 s, and it shrinks to 0.01
        // over 0.4 s just before the frogs appear.
        heartOne.transform.DOScale(new Vector3(7.0f, 7.0f, 1.0f), 0.6f).SetEase(Ease.InCubic);
        yield return new WaitForSeconds(0.5f);
        heartTwo.SetActive(true);
        heartTwo.transform.DOScale(new Vector3(8.0f, 8.0f, 1.0f), 0.6f).SetEase(Ease.InCubic);
        yield return new WaitForSeconds(0.6f);
        heartTwo.transform.DOScale(new Vector3(0.01f, 0.01f, 1.0f), 0.4f);
        yield return new WaitForSeconds(0.4f);
        kissingFrogs.SetActive(true);
        StartCoroutine(Kissing());
        // Posted before the first skip check, so it is sent even if the skip came earlier.
        GameManager.Instance.PostNotification(EVENT_TYPE.KISS_START, this);


        // skipped is read only between waits, so a skip takes effect at the next check, up to
        // about 1.3 s later.
        if (skipped)
        {
            StartCoroutine(SkippedHeartAnimation());
            yield break;
        }
        heartTwo.transform.DOScale(new Vector3(1.07f, 1.07f, 1.0f), 0.5f).SetEase(Ease.OutQuad);
        yield return new WaitForSeconds(0.5f);
        heartTwo.transform.DOScale(new Vector3(1.0f, 1.0f, 1.0f), 0.5f).SetEase(Ease.OutCubic);
        yield return new WaitForSeconds(0.833f);

        if (skipped)
        {
            StartCoroutine(SkippedHeartAnimation());
            yield break;
        }
        // Five pulses, each 0.6 s up to 1.07 and 0.4 s back, with 1.5 s of waits per pulse.
        for (int i = 0; i < 5; i++)
        {
            heartTwo.transform.DOScale(new Vector3(1.07f, 1.07f, 1.0f), 0.6f).SetEase(Ease.InCubic);
            yield return new WaitForSeconds(0.6f);

            if (skipped)
            {
                StartCoroutine(SkippedHeartAnimation());
                yield break;
            }
            heartTwo.transform.DOScale(new Vector3(1.0f, 1.0f, 1.0f), 0.4f).SetEase(Ease.OutCubic);
            yield return new WaitForSeconds(0.9f);

            if (skipped)
            {
                StartCoroutine(SkippedHeartAnimation());
                yield break;
            }
        }
        
        heartTwo.transform.DOScale(new Vector3(1.7f, 1.7f, 1.0f), 0.7f).SetEase(Ease.InQuad);
        yield return new WaitForSeconds(0.8f);

        if (skipped)
        {
            StartCoroutine(SkippedHeartAnimation());
            yield break;
        }
        heartTwo.transform.DOScale(new Vector3(0.001f, 0.001f, 1.0f), 1.0f).SetEase(Ease.OutCubic);
        yield return new WaitForSeconds(1.0f);
        kissingFrogs.SetActive(false);
        // The grow to 10 has just begun when ShowGetBaby runs and keeps going after it.
        heartTwo.transform.DOScale(new Vector3(10.0f, 10.0f, 1.0f), 1.0f).SetEase(Ease.InQuad);
        yield return new WaitForSeconds(0.02f);

        ShowGetBaby();
    }

    IEnumerator Kissing()
    {
        // Waiting one frame lets a skip already set stop this coroutine before the first sprite
        // change.
        yield return null;
        if (skipped)
        {
            yield break;
        }
        kissingFrogsRenderer = kissingFrogs.GetComponent<SpriteRenderer>();
        // Each cycle shows frames 0, 1, 2, 1, 0 over 0.5 s and then rests 1 s, so seven cycles
        // take 10.5 s.
        for(int i = 0; i < 7; i++)
        {
            kissingFrogsRenderer.sprite = kissingFrogsSprites[0];
            yield return new WaitForSeconds(0.1f);
            kissingFrogsRenderer.sprite = kissingFrogsSprites[1];
            yield return new WaitForSeconds(0.1f);
            kissingFrogsRenderer.sprite = kissingFrogsSprites[2];
            yield return new WaitForSeconds(0.2f);
            kissingFrogsRenderer.sprite = kissingFrogsSprites[1];
            yield return new WaitForSeconds(0.1f);
            kissingFrogsRenderer.sprite = kissingFrogsSprites[0];
            if (skipped)
            {
                yield break;
            }
            yield return new WaitForSeconds(1.0f);

            if (skipped)
            {
                yield break;
            }
        }
    }



    IEnumerator SetGradients()
    {
        gradient.SetActive(true);
        // Zero-duration tweens apply scale 3 and the first gradient's start color at once before
        // the color loop takes over.
        gradient.transform.DOScale(new Vector3(3.0f, 3.0f, 1.0f), 0.0f);
        SpriteRenderer gradientRenderer = gradient.GetComponent<SpriteRenderer>();
        gradientRenderer.DOColor(new Color32(253, 73, 103, 255), 0.0f);
        
        StartCoroutine(SetGradientColor(gradientRenderer));

        yield return null;
    }

    IEnumerator SetGradientColor(SpriteRenderer gradientRenderer)
    {
        

        // Each step lasts 0.3 s, so one full cycle takes 1.8 s; the loop stops once the gradient
        // object is inactive.
        while (gradientRenderer.gameObject.activeSelf)
        {
            gradientRenderer.DOGradientColor(g[0], 0.3f);
            yield return new WaitForSeconds(0.3f);
            gradientRenderer.DOGradientColor(g[1], 0.3f);
            yield return new WaitForSeconds(0.3f);
            gradientRenderer.DOGradientColor(g[2], 0.3f);
            yield return new WaitForSeconds(0.3f);
            gradientRenderer.DOGradientColor(g[3], 0.3f);
            yield return new WaitForSeconds(0.3f);
            gradientRenderer.DOGradientColor(g[4], 0.3f);
            yield return new WaitForSeconds(0.3f);
            gradientRenderer.DOGradientColor(g[5], 0.3f);
            yield return new WaitForSeconds(0.3f);
        }
    }

    IEnumerator ShowTadpoles()
    {
        StartCoroutine(TadpoleAnimation());
        for (int i = 0; i < tadpoles.Count; i++)
        {
            tadpoles[i].SetActive(true);
            // On the first pass, tadpole i takes 2.5*(i+1) s from wherever it stands, so they
            // arrive 2.5 s apart.
            tadpoles[i].transform.DOMove(tadpoleEndingPos, 2.5f * (i + 1)).SetEase(Ease.Linear);
        }
        yield return new WaitForSeconds(2.5f);
        // After that, the tadpoles restart one by one at tadpoleStartingPos with a 10 s move, one
        // every 2.5 s. With four tadpoles each one resets just as its move ends, keeping the
        // stream evenly spaced.
        while (gameObject.activeSelf)
        {
            for (int i = 0; i < tadpoles.Count; i++)
            {
                tadpoles[i].transform.position = tadpoleStartingPos;
                tadpoles[i].transform.DOMove(tadpoleEndingPos, 10.0f).SetEase(Ease.Linear);
                yield return new WaitForSeconds(2.5f);
            }
        }

    }

    IEnumerator TadpoleAnimation()
    {
        while (gameObject.activeSelf)
        {
            // All tadpoles show the same frame, and the frame advances every 0.1 s.
            for (int i = 0; i < tadpoleSprites.Count; i++)
            {
                for (int j = 0; j < eachTadpoles.Count; j++)
                {
                    eachTadpolesSpriteRenderer[j].sprite = tadpoleSprites[i];
                }
                yield return new WaitForSeconds(0.1f);
            }
        }
    }

    IEnumerator SkippedHeartAnimation()
    {
        // This is a quicker version of the normal ending, shrinking in 0.5 s instead of 1 s and
        // growing in 0.5 s, before reaching ShowGetBaby the same way.
        heartTwo.transform.DOScale(new Vector3(0.001f, 0.001f, 1.0f), 0.5f).SetEase(Ease.OutCubic);
        yield return new WaitForSeconds(0.5f);
        kissingFrogs.SetActive(false);
        heartTwo.transform.DOScale(new Vector3(10.0f, 10.0f, 1.0f), 0.5f).SetEase(Ease.InQuad);
        yield return new WaitForSeconds(0.02f);

        ShowGetBaby();
    }

    public void ShowGetBaby()
    {
        StartCoroutine(ShowTadpoles());
        float ran = Random.Range(0.0f, 3.0f);
        // A roll of 1 or less in 0..3 gives about a one-in-three chance. It also needs the level
        // played to equal userLevel and be above 3, with a clear count of at most 1 for that
        // level.
        if(ran <= 1.0f && GameManager.Instance.gameLevel == GameManager.Instance.userLevel && GameManager.Instance.gameLevel > 3 && GameManager.Instance.levelClearCount[GameManager.Instance.gameLevel - 1] <= 1)
        {
            GameManager.Instance.PostNotification(EVENT_TYPE.CHANCE_TO_GET_MORE_BABY, this);
        }
        else
        {

            GameManager.Instance.PostNotification(EVENT_TYPE.SHOW_GET_BABY, this);
        }
        // Both the normal ending and the skip path pass here, so the next cutscene always starts
        // unskipped.
        skipped = false;
    }

    IEnumerator ShowBillyLoving()
    {
        // A Billy-tagged object must exist; the hearts start after a 0.5 s pause, and no big heart
        // follows.
        GameObject billy = GameObject.FindWithTag("Billy");
        yield return new WaitForSeconds(0.5f);
        popHearts[0].transform.position = new Vector3(billy.transform.position.x - 9.0f, billy.transform.position.y + 3.5f, 0f);
        popHearts[1].transform.position = new Vector3(billy.transform.position.x, billy.transform.position.y + 8.5f, 0f);
        popHearts[2].transform.position = new Vector3(billy.transform.position.x + 9.0f, billy.transform.position.y + 6.5f, 0f);


        for (int i = 0; i < popHearts.Length; i++)
        {
            StartCoroutine(ShowPopHeart(popHearts[i]));
            yield return new WaitForSeconds(0.1f);
        }
    }
    public void OnEvent(EVENT_TYPE Event_Type, Component Sender, object Param = null)
    {
        switch (Event_Type)
        {
            case EVENT_TYPE.SKIP_KISSING:
                // Only the flag is set; the running coroutines react at their next check.
                skipped = true;
                break;
            case EVENT_TYPE.SHOW_BILLY_LOVING:
                StartCoroutine(ShowBillyLoving());
                break;
        }
    }
}
