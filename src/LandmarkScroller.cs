/*
 * A horizontal ScrollRect gallery of landmarks is built on enable: it reloads which landmarks are
 * held, shows unlocked or locked sprites and real names or "???", and shows a held/total count. On
 * each physics step it finds the landmark nearest the content position, shows that landmark's name
 * and scales every landmark by its closeness. When no drag is active and the horizontal speed is
 * at most 400, it eases the content onto the nearest landmark. Scrolling(bool) marks a drag as
 * started or finished.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LandmarkScroller : MonoBehaviour {
    [Range(0, 500)]
    public int landmarkOffset;

    [Range(0, 20)]
    public float snapSpeed;

    [Range(0, 10)]
    public float scaleOffset;

    [Range(1, 25)]
    public float scaleSpeed;

    public ScrollRect scrollRect;

    public Text landmarkNameText;
    private int numberOfHold;
    public Text numberOfHoldText;

    public List<string> landmarkName;
    /// <summary>
    /// Runs parallel to landmarks: entry i is the display name for landmark i.
    /// </summary>
    private List<string> landmarkNameBox = new List<string>();

    public Sprite[] lockedSprites;
    public Sprite[] unlockedSprites;
    public GameObject[] landmarks;

    private Vector2[] landmarksPos;
    private Vector2[] landmarksScale;

    private RectTransform contentRect;
    private Vector2 contentVector;

    private int selectedLandmarkID;
    private bool isScrolling;

    void OnEnable()
    {
        if (landmarkNameBox != null || landmarkNameBox.Count != 0)
        {
            landmarkNameBox.Clear();
        }

        numberOfHold = 0;
        // Reloaded on every enable so new unlocks show; the dictionary needs a key for every index
        // up to landmarks.Length - 1, or the lookup below throws.
        GameManager.Instance.landmarkUserData = ES2.LoadDictionary<int, bool>("myFile.txt?tag=landmarkUserData");
        for (int i = 0; i < landmarks.Length; i++)
        {
            if (GameManager.Instance.landmarkUserData[i])
            {
                landmarks[i].GetComponent<Image>().sprite = unlockedSprites[i];
                landmarkNameBox.Add(landmarkName[i]);
                numberOfHold++;
            }
            else
            {
                landmarks[i].GetComponent<Image>().sprite = lockedSprites[i];
                landmarkNameBox.Add("???");
            }
        }
        // For example, three held out of ten shows "3/10".
        numberOfHoldText.text = numberOfHold.ToString()+"/"+landmarks.Length.ToString();
    }

    // Use this for initialization
    void Start () {
        contentRect = GetComponent<RectTransform>();

        landmarksScale = new Vector2[landmarks.Length];
		landmarksPos = new Vector2[landmarks.Length];

        for (int i = 0; i < landmarks.Length; i++) {
			// Stored negated so they compare directly with the content's anchoredPosition.
			landmarksPos[i] = - landmarks[i].transform.localPosition;
		}

	}
	
	void FixedUpdate () {
		// Once let go at or beyond either end, inertia is cut so the snap below pulls the content
		// back; a drag in progress keeps both.
		if ((contentRect.anchoredPosition.x >= landmarksPos[0].x || contentRect.anchoredPosition.x <= landmarksPos[landmarksPos.Length - 1].x) && !isScrolling)
        {
            isScrolling = false;
            scrollRect.inertia = false;
        }
		float nearestDistance = float.MaxValue;
		for(int i = 0; i < landmarks.Length; i++){
			
			float distance = Mathf.Abs(contentRect.anchoredPosition.x - landmarksPos[i].x);
            
			if (distance < nearestDistance)
            {
				nearestDistance = distance;
				selectedLandmarkID = i;
				landmarkNameText.text = landmarkNameBox[i];
			}

			// With landmarkOffset 200 and scaleOffset 2, a landmark 400 away gets 1/2*2 = 1 and
			// one 800 away gets 0.5. Clamping to 0.4..1 and adding 0.4 gives targets of 0.8..1.4,
			// and a distance of 0 gives infinity, which clamps to 1.
			float scale = Mathf.Clamp(1 / (distance / landmarkOffset) * scaleOffset, 0.4f, 1f);
			landmarksScale[i].x = Mathf.SmoothStep(landmarks[i].transform.localScale.x, scale + 0.4f, scaleSpeed * Time.fixedDeltaTime);
			landmarksScale[i].y = Mathf.SmoothStep(landmarks[i].transform.localScale.y, scale + 0.4f, scaleSpeed * Time.fixedDeltaTime);
			landmarks[i].transform.localScale = landmarksScale[i];
		}

		float scrollVelocity = Mathf.Abs(scrollRect.velocity.x);

		// Below 400 units/s leftover momentum is cut so it does not fight the snap; a faster fling
		// is left to play out first.
		if(scrollVelocity < 400 && !isScrolling)
		{
			scrollRect.inertia = false;
		}

		if (isScrolling || scrollVelocity > 400)
        {
            return;
        }

        // Each step moves the content a fraction of the remaining gap. contentVector.y is never
        // set, so the content's y is held at 0.
        contentVector.x = Mathf.SmoothStep(contentRect.anchoredPosition.x, landmarksPos[selectedLandmarkID].x, snapSpeed * Time.fixedDeltaTime);
		contentRect.anchoredPosition = contentVector;
	}
    /// <summary>
    /// true restores inertia so a fling can carry once released; false lets FixedUpdate start
    /// cutting inertia and snapping.
    /// </summary>
    public void Scrolling(bool scroll)
    {
        isScrolling = scroll;
        if (scroll)
        {
            scrollRect.inertia = true;
        }
    }
}
