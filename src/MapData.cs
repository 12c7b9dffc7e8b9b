/*
 * Keeps a 30-by-61 grid of world-map cells, grows the player's occupied area as population rises,
 * and draws that grid as pooled UI objects. Awake builds the land layout, landmark cells and
 * cross-water links, then restores population, display flags and the saved occupancy mask through
 * ES2 keys; RefreshMap copies that mask onto the grid and recounts babyTiles. Game events drive
 * the rest. A level success or chance reward calls IncreasePopulation, which adds a random amount
 * and turns every 10,000,000 of population into one occupied cell, starting from a cell chosen by
 * system language and then spreading to neighbours. Entering the world map rebuilds fog, occupied
 * cells and landmark shadows and starts a bounce animation, and clearing the scene returns pooled
 * objects and removes the added scroll component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Registers for five event types in Start and answers them in OnEvent. Progress lives in ES2
/// storage and in GameManager.Instance, and several methods reload population and display flags
/// from storage before use, so these fields act as caches of the saved state.
/// </summary>
public class MapData : MonoBehaviour, IListener {

    /// <summary>
    /// Number of occupied land cells, recounted from zero by RefreshMap; landmark cells count too.
    /// IncreasePopulation compares it with population / 10,000,000 to decide how many cells to add,
    /// and tile display mode shows it as the counter text.
    /// </summary>
    private int babyTiles;
    /// <summary>
    /// Running total, saved under the "population" key after every change and reloaded before each
    /// use.
    /// </summary>
    private long population;
    public GameObject fogsAndBabies;
    public GameObject worldMap;
    public GameObject scrollView;
    public List<GameObject> landmarkShadow;
    public GameObject lastIslandCover;
    public GameObject bigFog;
    public Text populationText;
    public Text populationLabel;
    /// <summary>
    /// Together with abbreviatedByTile this selects one of three counter displays cycled by
    /// Abbreviate: occupied-cell count, population shortened with a K/M/B suffix, or population
    /// with group separators.
    /// </summary>
    private bool abbreviated;
    public GameObject landmarkScrollView;
    /// <summary>
    /// Indexed [row, column]: 30 rows (0-29) by 61 columns (0-60). The bounds checks in
    /// IncreasePopulation and SetTilesOnMap repeat these sizes as the literals 30 and 60.
    /// </summary>
    public Tile[,] mapArray = new Tile[30, 61];
    /// <summary>
    /// Persisted occupancy mask with the same shape as mapArray. It is what gets saved and loaded,
    /// and RefreshMap copies its true entries onto land tiles; a true entry on a water cell is
    /// stored but never counted.
    /// </summary>
    private bool[,] isTileOccupied = new bool[30, 61];
    /// <summary>
    /// Cross-water links between cells that are not orthogonal neighbours; IncreasePopulation
    /// treats each link as working in both directions. The int[] keys are compared by reference, so
    /// a fresh array would not find an entry; the code only enumerates the pairs.
    /// </summary>
    private Dictionary<int[], int[]> connectedTiles = new Dictionary<int[], int[]>();
    /// <summary>
    /// True until the first cell is placed; that first placement uses the start cell chosen by
    /// system language instead of a random neighbour. Saved under "isFirstIncrease".
    /// </summary>
    private bool isFirstIncrease = true;
    /// <summary>
    /// Pooled objects drawn on occupied non-landmark cells by SetTilesOnMap; the bounce coroutine,
    /// the visibility switch and scene clearing all work on this list.
    /// </summary>
    private List<GameObject> babyTilesOnMap = new List<GameObject>();
    private bool abbreviatedByTile = true;
    /// <summary>
    /// One-shot flag set by the INCREASE_BABY_BY_CHANCE event right before IncreasePopulation. That
    /// method reads it to pick the amount, the accumulate-or-assign rule and the level rule, then
    /// resets it.
    /// </summary>
    private bool isByChance = false;
    /// <summary>
    /// Handle of the running bounce coroutine, kept so CLEAR_SCENE can stop that same instance.
    /// </summary>
    IEnumerator JumpBaby;

    #region Initialization

    /// <summary>
    /// Every cell must hold a Tile object before SetMap writes isLand and landmark numbers, because
    /// SetMap and RefreshMap dereference mapArray entries. SetConnectedTiles must also run before
    /// any growth, since IncreasePopulation enumerates its pairs.
    /// </summary>
    void Awake() {
        for (int i = 0; i < mapArray.GetLength(0); i++) {
            for (int j = 0; j < mapArray.GetLength(1); j++) {
                mapArray[i, j] = new Tile();
            }
        }
        SetMap();
        SetConnectedTiles();

        // Each setting is loaded if its key exists, otherwise its current default is saved:
        // population 0, isFirstIncrease true, abbreviated false, abbreviatedByTile true. The saved
        // defaults matter because IncreasePopulation, SetTilesOnMap and Abbreviate call ES2.Load
        // on these keys with no existence check.
        if (ES2.Exists("population"))
            population = ES2.Load<long>("population");
        else
            ES2.Save<long>(population, "population");

        isFirstIncrease = true;
        if (ES2.Exists("isFirstIncrease"))
            isFirstIncrease = ES2.Load<bool>("isFirstIncrease");
        else
            ES2.Save<bool>(isFirstIncrease, "isFirstIncrease");

        if (ES2.Exists("abbreviated"))
            abbreviated = ES2.Load<bool>("abbreviated");
        else
            ES2.Save<bool>(abbreviated, "abbreviated");

        if (ES2.Exists("abbreviatedByTile"))
            abbreviatedByTile = ES2.Load<bool>("abbreviatedByTile");
        else
            ES2.Save<bool>(abbreviatedByTile, "abbreviatedByTile");
    }

    /// <summary>
    /// Subscribes this component to the events handled in OnEvent. In tile-count mode the
    /// abbreviated flag is cleared and saved, so the next Abbreviate call moves from the tile count
    /// to the shortened population; the mode is also copied to
    /// GameManager.Instance.abbreviatedByTiles.
    /// </summary>
    void Start() {
        GameManager.Instance.AddListener(EVENT_TYPE.SUCCESS, this);
        GameManager.Instance.AddListener(EVENT_TYPE.GO_WORLD_MAP, this);
        GameManager.Instance.AddListener(EVENT_TYPE.BABY_VISUAL_SWITCH, this);
        GameManager.Instance.AddListener(EVENT_TYPE.CLEAR_SCENE, this);
        GameManager.Instance.AddListener(EVENT_TYPE.INCREASE_BABY_BY_CHANCE, this);
        if (abbreviatedByTile) {
            abbreviated = false;
            ES2.Save<bool>(abbreviated, "abbreviated");
            GameManager.Instance.abbreviatedByTiles = true;
        }
        else
            GameManager.Instance.abbreviatedByTiles = false;
    }

    /// <summary>
    /// Marks land row by row, each call covering an inclusive column range on one row, then places
    /// landmark cells and restores landmark discovery and occupancy from storage, or creates fresh
    /// entries on first run.
    /// </summary>
    private void SetMap() {
        SetMapIsLand(0, 17, 18);
        SetMapIsLand(0, 20, 24);
        SetMapIsLand(1, 10, 12);
        SetMapIsLand(1, 14, 16);
        SetMapIsLand(1, 19, 25);
        SetMapIsLand(1, 39, 45);
        SetMapIsLand(2, 4, 17);
        SetMapIsLand(2, 20, 23);
        SetMapIsLand(2, 30, 32);
        SetMapIsLand(2, 35, 54);
        SetMapIsLand(3, 2, 13);
        SetMapIsLand(3, 17, 17);
        SetMapIsLand(3, 20, 21);
        SetMapIsLand(3, 29, 56);
        SetMapIsLand(4, 1, 2);
        SetMapIsLand(4, 5, 12);
        SetMapIsLand(4, 15, 16);
        SetMapIsLand(4, 23, 24);
        SetMapIsLand(4, 27, 27);
        SetMapIsLand(4, 30, 30);
        SetMapIsLand(4, 32, 50);
        SetMapIsLand(4, 54, 55);
        SetMapIsLand(5, 6, 17);
        SetMapIsLand(5, 26, 27);
        SetMapIsLand(5, 29, 51);
        SetMapIsLand(5, 54, 54);
        SetMapIsLand(6, 6, 15);
        SetMapIsLand(6, 17, 17);
        SetMapIsLand(6, 27, 52);
        SetMapIsLand(7, 5, 11);
        SetMapIsLand(7, 13, 14);
        SetMapIsLand(7, 26, 29);
        SetMapIsLand(7, 31, 32);
        SetMapIsLand(7, 35, 35);
        SetMapIsLand(7, 37, 52);
        SetMapIsLand(8, 4, 13);
        SetMapIsLand(8, 25, 26);
        SetMapIsLand(8, 30, 31);
        SetMapIsLand(8, 33, 36);
        SetMapIsLand(8, 38, 51);
        SetMapIsLand(8, 54, 54);
        SetMapIsLand(9, 4, 12);
        SetMapIsLand(9, 25, 25);
        SetMapIsLand(9, 27, 28);
        SetMapIsLand(9, 34, 49);
        SetMapIsLand(9, 52, 52);
        SetMapIsLand(9, 54, 54);
        SetMapIsLand(10, 5, 11);
        SetMapIsLand(10, 26, 31);
        SetMapIsLand(10, 33, 50);
        SetMapIsLand(10, 53, 53);
        SetMapIsLand(11, 5, 8);
        SetMapIsLand(11, 11, 11);
        SetMapIsLand(11, 18, 18);
        SetMapIsLand(11, 20, 20);
        SetMapIsLand(11, 25, 33);
        SetMapIsLand(11, 35, 36);
        SetMapIsLand(11, 39, 50);
        SetMapIsLand(12, 5, 7);
        SetMapIsLand(12, 24, 33);
        SetMapIsLand(12, 35, 38);
        SetMapIsLand(12, 41, 44);
        SetMapIsLand(12, 46, 49);
        SetMapIsLand(13, 0, 0);
        SetMapIsLand(13, 6, 9);
        SetMapIsLand(13, 12, 13);
        SetMapIsLand(13, 24, 34);
        SetMapIsLand(13, 36, 37);
        SetMapIsLand(13, 41, 43);
        SetMapIsLand(13, 46, 48);
        SetMapIsLand(13, 51, 51);
        SetMapIsLand(14, 9, 10);
        SetMapIsLand(14, 24, 35);
        SetMapIsLand(14, 42, 43);
        SetMapIsLand(14, 47, 48);
        SetMapIsLand(14, 51, 52);
        SetMapIsLand(15, 11, 14);
        SetMapIsLand(15, 25, 37);
        SetMapIsLand(15, 42, 42);
        SetMapIsLand(15, 47, 47);
        SetMapIsLand(15, 52, 52);
        SetMapIsLand(16, 12, 16);
        SetMapIsLand(16, 26, 36);
        SetMapIsLand(16, 43, 43);
        SetMapIsLand(16, 47, 47);
        SetMapIsLand(16, 51, 51);
        SetMapIsLand(17, 11, 17);
        SetMapIsLand(17, 29, 35);
        SetMapIsLand(17, 48, 48);
        SetMapIsLand(17, 50, 51);
        SetMapIsLand(17, 54, 54);
        SetMapIsLand(18, 11, 19);
        SetMapIsLand(18, 30, 35);
        SetMapIsLand(18, 49, 49);
        SetMapIsLand(18, 52, 52);
        SetMapIsLand(18, 55, 56);
        SetMapIsLand(19, 11, 20);
        SetMapIsLand(19, 30, 35);
        SetMapIsLand(19, 50, 51);
        SetMapIsLand(19, 57, 57);
        SetMapIsLand(20, 12, 19);
        SetMapIsLand(20, 30, 34);
        SetMapIsLand(20, 37, 37);
        SetMapIsLand(20, 42, 42);
        SetMapIsLand(20, 44, 44);
        SetMapIsLand(20, 53, 53);
        SetMapIsLand(20, 55, 55);
        SetMapIsLand(21, 13, 19);
        SetMapIsLand(21, 30, 34);
        SetMapIsLand(21, 36, 37);
        SetMapIsLand(21, 42, 44);
        SetMapIsLand(21, 52, 56);
        SetMapIsLand(22, 14, 18);
        SetMapIsLand(22, 30, 34);
        SetMapIsLand(22, 36, 36);
        SetMapIsLand(22, 43, 43);
        SetMapIsLand(22, 50, 57);
        SetMapIsLand(23, 14, 17);
        SetMapIsLand(23, 31, 33);
        SetMapIsLand(23, 49, 57);
        SetMapIsLand(24, 6, 6);
        SetMapIsLand(24, 14, 17);
        SetMapIsLand(24, 31, 32);
        SetMapIsLand(24, 49, 57);
        SetMapIsLand(25, 14, 16);
        SetMapIsLand(25, 50, 51);
        SetMapIsLand(25, 54, 56);
        SetMapIsLand(26, 14, 16);
        SetMapIsLand(26, 54, 55);
        SetMapIsLand(26, 60, 60);
        SetMapIsLand(27, 14, 15);
        SetMapIsLand(27, 58, 59);
        SetMapIsLand(28, 14, 15);
        SetMapIsLand(29, 15, 15);

        // Landmark numbers run from 0 to 20. Landmark 5 covers five cells and landmark 15 covers
        // three; RefreshMap marks a landmark discovered as soon as any one of its cells is
        // occupied.
        mapArray[1, 21].landmarkNumber = 0;
        mapArray[5, 26].landmarkNumber = 1;
        mapArray[5, 34].landmarkNumber = 2;
        mapArray[6, 27].landmarkNumber = 3;
        mapArray[8, 30].landmarkNumber = 4;
        mapArray[8, 48].landmarkNumber = 5;
        mapArray[8, 49].landmarkNumber = 5;
        mapArray[9, 45].landmarkNumber = 5;
        mapArray[9, 46].landmarkNumber = 5;
        mapArray[9, 47].landmarkNumber = 5;
        mapArray[9, 52].landmarkNumber = 6;
        mapArray[10, 53].landmarkNumber = 7;
        mapArray[8, 13].landmarkNumber = 8;
        mapArray[9, 4].landmarkNumber = 9;
        mapArray[10, 33].landmarkNumber = 10;
        mapArray[11, 42].landmarkNumber = 11;
        mapArray[12, 38].landmarkNumber = 12;
        mapArray[13, 9].landmarkNumber = 13;
        mapArray[14, 26].landmarkNumber = 14;
        mapArray[11, 29].landmarkNumber = 15;
        mapArray[12, 30].landmarkNumber = 15;
        mapArray[12, 31].landmarkNumber = 15;
        mapArray[14, 48].landmarkNumber = 16;
        mapArray[22, 18].landmarkNumber = 17;
        mapArray[24, 6].landmarkNumber = 18;
        mapArray[25, 56].landmarkNumber = 19;
        mapArray[21, 43].landmarkNumber = 20;

        // landmarkUserData needs the 21 keys 0 to 20, because the landmark counters in
        // IncreasePopulation and SetTilesOnMap index it by position from 0 to Count - 1.
        if (ES2.Exists("myFile.txt?tag=landmarkUserData"))
            GameManager.Instance.landmarkUserData = ES2.LoadDictionary<int, bool>("myFile.txt?tag=landmarkUserData");
        else {
            for (int i = 0, count = 21; i < count; i++)
                GameManager.Instance.landmarkUserData.Add(i, false);
            ES2.Save<int, bool>(GameManager.Instance.landmarkUserData, "myFile.txt?tag=landmarkUserData");
        }
        // First run: an all-false mask is saved so RefreshMap and the growth code can load it
        // later. Otherwise RefreshMap rebuilds isOccupied, babyTiles and landmark discovery from
        // the saved mask.
        if (!ES2.Exists("myFile.txt?tag=isTileOccupied")) {
            for (int i = 0; i < isTileOccupied.GetLength(0); i++)
                for (int j = 0; j < isTileOccupied.GetLength(1); j++)
                    isTileOccupied[i, j] = false;
            ES2.Save<bool>(isTileOccupied, "myFile.txt?tag=isTileOccupied");
        }
        else
            RefreshMap();
    }

    /// <summary>
    /// Inclusive on both ends: SetMapIsLand(3, 17, 17) marks the single cell [3, 17], and
    /// SetMapIsLand(2, 4, 17) marks 14 cells.
    /// </summary>
    private void SetMapIsLand(int line, int from, int to) {
        for (int i = from; i <= to; i++)
            mapArray[line, i].isLand = true;
    }

    /// <summary>
    /// Reloads the mask and sets isOccupied on every land cell that is true in it; it only ever
    /// sets isOccupied, never clears it. babyTiles restarts at zero on each call, so repeated calls
    /// give the same count for the same mask.
    /// </summary>
    private void RefreshMap() {
        isTileOccupied = ES2.Load2DArray<bool>("myFile.txt?tag=isTileOccupied");
        babyTiles = 0;
        for (int i = 0; i < isTileOccupied.GetLength(0); i++) {
            for (int j = 0; j < isTileOccupied.GetLength(1); j++) {
                if (mapArray[i, j].isLand && isTileOccupied[i, j]) {
                    mapArray[i, j].isOccupied = true;
                    babyTiles++;

                    // For an occupied landmark cell the landmark is marked discovered and saved,
                    // and it is queued in newLandmarkList only if it was not discovered yet. For a
                    // multi-cell landmark the first cell flips the entry to true, so its other
                    // cells in the same pass do not queue it again.
                    if (mapArray[i, j].landmarkNumber >= 0) {
                        GameManager.Instance.landmarkUserData = ES2.LoadDictionary<int, bool>("myFile.txt?tag=landmarkUserData");
                        if (!GameManager.Instance.landmarkUserData[mapArray[i, j].landmarkNumber])
                            GameManager.Instance.newLandmarkList.Add(mapArray[i, j].landmarkNumber);
                        GameManager.Instance.landmarkUserData[mapArray[i, j].landmarkNumber] = true;
                        ES2.Save<int, bool>(GameManager.Instance.landmarkUserData, "myFile.txt?tag=landmarkUserData");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each pair links two cells separated by water, e.g. [11, 18] and [11, 20] across column 19,
    /// so growth can jump between them. One cell can appear in several pairs: [18, 52] is linked
    /// with [17, 54], [17, 51], [19, 51] and [20, 53].
    /// </summary>
    private void SetConnectedTiles() {
        connectedTiles.Add(new int[] { 0, 17 }, new int[] { 1, 16 });
        connectedTiles.Add(new int[] { 0, 18 }, new int[] { 1, 19 });
        connectedTiles.Add(new int[] { 2, 23 }, new int[] { 4, 23 });
        connectedTiles.Add(new int[] { 4, 24 }, new int[] { 4, 27 });
        connectedTiles.Add(new int[] { 7, 29 }, new int[] { 8, 30 });
        connectedTiles.Add(new int[] { 7, 32 }, new int[] { 8, 33 });
        connectedTiles.Add(new int[] { 8, 51 }, new int[] { 9, 52 });
        connectedTiles.Add(new int[] { 9, 52 }, new int[] { 10, 53 });
        connectedTiles.Add(new int[] { 10, 53 }, new int[] { 9, 54 });
        connectedTiles.Add(new int[] { 11, 18 }, new int[] { 11, 20 });
        connectedTiles.Add(new int[] { 11, 20 }, new int[] { 12, 24 });
        connectedTiles.Add(new int[] { 13, 0 }, new int[] { 12, 5 });
        connectedTiles.Add(new int[] { 13, 6 }, new int[] { 13, 0 });
        connectedTiles.Add(new int[] { 13, 12 }, new int[] { 14, 10 });
        connectedTiles.Add(new int[] { 13, 13 }, new int[] { 15, 13 });
        connectedTiles.Add(new int[] { 14, 10 }, new int[] { 15, 11 });
        connectedTiles.Add(new int[] { 15, 42 }, new int[] { 16, 43 });
        connectedTiles.Add(new int[] { 15, 52 }, new int[] { 16, 51 });
        connectedTiles.Add(new int[] { 17, 48 }, new int[] { 16, 47 });
        connectedTiles.Add(new int[] { 17, 50 }, new int[] { 18, 49 });
        connectedTiles.Add(new int[] { 17, 54 }, new int[] { 18, 52 });
        connectedTiles.Add(new int[] { 18, 49 }, new int[] { 17, 48 });
        connectedTiles.Add(new int[] { 18, 52 }, new int[] { 17, 51 });
        connectedTiles.Add(new int[] { 18, 55 }, new int[] { 17, 54 });
        connectedTiles.Add(new int[] { 18, 56 }, new int[] { 19, 57 });
        connectedTiles.Add(new int[] { 19, 50 }, new int[] { 18, 49 });
        connectedTiles.Add(new int[] { 19, 51 }, new int[] { 18, 52 });
        connectedTiles.Add(new int[] { 20, 53 }, new int[] { 18, 52 });
        connectedTiles.Add(new int[] { 20, 55 }, new int[] { 18, 55 });
        connectedTiles.Add(new int[] { 21, 34 }, new int[] { 21, 36 });
        connectedTiles.Add(new int[] { 21, 52 }, new int[] { 19, 51 });
        connectedTiles.Add(new int[] { 21, 56 }, new int[] { 19, 57 });
        connectedTiles.Add(new int[] { 22, 34 }, new int[] { 22, 36 });
        connectedTiles.Add(new int[] { 24, 6 }, new int[] { 24, 14 });
        connectedTiles.Add(new int[] { 25, 56 }, new int[] { 27, 58 });
        connectedTiles.Add(new int[] { 26, 60 }, new int[] { 27, 59 });
    }
    #endregion

    #region Increase Population

    /// <summary>
    /// Adds a random population gain, works out how many extra cells that earns, and occupies them
    /// one at a time. The gain depends on isByChance or, for a level success, on how many times the
    /// current gameLevel has already been cleared. The results are written to toAddedPopulation and
    /// toBeAddedTiles on GameManager.Instance.
    /// </summary>
    private void IncreasePopulation() {
        population = ES2.Load<long>("population");
        int populationAdded;
        // Chance path: Random.Range with int bounds excludes the maximum, so the base is
        // 25,000,000 to 34,999,999, plus 15,000,000 when isNoAdsActive, then doubled. E.g.
        // 30,000,000 with no-ads gives (30,000,000 + 15,000,000) × 2 = 90,000,000. The amount is
        // added to toAddedPopulation, so several chance rewards accumulate, and levelClearCount is
        // left untouched.
        if (isByChance) {
            populationAdded = Random.Range(25000000, 35000000);
            if (GameManager.Instance.isNoAdsActive)
                populationAdded += 15000000;
            populationAdded *= 2;
            GameManager.Instance.toAddedPopulation += populationAdded;
        }
        else {
            // Success path, tiered by the clear count of the current level before this clear: 0
            // gives 25-35 million (plus 15 million with no-ads), 1 gives 5-15 million, 2 gives 1-2
            // million, 3 to 11 give 0.5-1 million, and 12 or more give 1 to 499,999. The count is
            // then incremented and saved, so each replay of the same level yields less.
            if (GameManager.Instance.levelClearCount[GameManager.Instance.gameLevel] == 0) {
                populationAdded = Random.Range(25000000, 35000000);
                if (GameManager.Instance.isNoAdsActive)
                    populationAdded += 15000000;
            }
            else if (GameManager.Instance.levelClearCount[GameManager.Instance.gameLevel] == 1)
                populationAdded = Random.Range(5000000, 15000000);
            else if (GameManager.Instance.levelClearCount[GameManager.Instance.gameLevel] == 2)
                populationAdded = Random.Range(1000000, 2000000);
            else if (GameManager.Instance.levelClearCount[GameManager.Instance.gameLevel] >= 3 && GameManager.Instance.levelClearCount[GameManager.Instance.gameLevel] < 12)
                populationAdded = Random.Range(500000, 1000000);
            else
                populationAdded = Random.Range(1, 500000);
            GameManager.Instance.levelClearCount[GameManager.Instance.gameLevel]++;
            ES2.Save<int, int>(GameManager.Instance.levelClearCount, "myFile.txt?tag=levelClearCount");

            // Assigned, not added: a success replaces any value left over from earlier rewards,
            // unlike the chance path.
            GameManager.Instance.toAddedPopulation = populationAdded;
        }

        population += populationAdded;
        ES2.Save<long>(population, "population");

        // Every full 10,000,000 of population earns one cell. Example: population 47,000,000 with
        // babyTiles 2 gives 4 - 2 = 2 new cells; if population has not crossed the next multiple,
        // the result is 0 and the loop below does nothing. toBeAddedTiles follows the same
        // assign-or-add rule as toAddedPopulation.
        int babyTilesAdded = (int)(population / 10000000) - babyTiles;
        if (isByChance)
            GameManager.Instance.toBeAddedTiles += babyTilesAdded;
        else
            GameManager.Instance.toBeAddedTiles = babyTilesAdded;

        // Only a non-chance success on the newest unlocked level advances userLevel, and gameLevel
        // is then set from the saved value so it moves to the new level too. isByChance must still
        // hold its value here, so it is reset only after this check.
        if (GameManager.Instance.userLevel == GameManager.Instance.gameLevel && !isByChance) {
            GameManager.Instance.userLevel++;
            ES2.Save<int>(GameManager.Instance.userLevel, "userLevel");
            GameManager.Instance.gameLevel = ES2.Load<int>("userLevel");
            GameManager.Instance.PostNotification(EVENT_TYPE.REPORT_USER_LEVEL, this);
        }
        isByChance = false;
        // Each iteration occupies at most one cell and calls RefreshMap, so isOccupied and
        // babyTiles are current for the next iteration's neighbour search.
        for (int i = 0; i < babyTilesAdded; i++) {
            // The first cell ever is the start cell chosen from Application.systemLanguage; a
            // language missing from the switch sets nothing. This placement uses up one iteration
            // of the loop.
            if (isFirstIncrease) {
                isFirstIncrease = false;
                ES2.Save<bool>(isFirstIncrease, "isFirstIncrease");
                switch (Application.systemLanguage) {
                    case SystemLanguage.Afrikaans:
                        isTileOccupied[24, 31] = true;
                        break;
                    case SystemLanguage.Arabic:
                        isTileOccupied[10, 33] = true;
                        break;
                    case SystemLanguage.Basque:
                        isTileOccupied[8, 26] = true;
                        break;
                    case SystemLanguage.Belarusian:
                        isTileOccupied[5, 32] = true;
                        break;
                    case SystemLanguage.Bulgarian:
                        isTileOccupied[7, 32] = true;
                        break;
                    case SystemLanguage.Catalan:
                        isTileOccupied[8, 26] = true;
                        break;
                    case SystemLanguage.Chinese:
                        isTileOccupied[11, 50] = true;
                        break;
                    case SystemLanguage.ChineseSimplified:
                        isTileOccupied[11, 50] = true;
                        break;
                    case SystemLanguage.ChineseTraditional:
                        isTileOccupied[12, 49] = true;
                        break;
                    case SystemLanguage.Czech:
                        isTileOccupied[6, 29] = true;
                        break;
                    case SystemLanguage.Danish:
                        isTileOccupied[5, 29] = true;
                        break;
                    case SystemLanguage.Dutch:
                        isTileOccupied[6, 28] = true;
                        break;
                    case SystemLanguage.English:
                        isTileOccupied[8, 13] = true;
                        break;
                    case SystemLanguage.Estonian:
                        isTileOccupied[4, 32] = true;
                        break;
                    case SystemLanguage.Faroese:
                        isTileOccupied[4, 24] = true;
                        break;
                    case SystemLanguage.Finnish:
                        isTileOccupied[3, 32] = true;
                        break;
                    case SystemLanguage.French:
                        isTileOccupied[6, 27] = true;
                        break;
                    case SystemLanguage.German:
                        isTileOccupied[6, 28] = true;
                        break;
                    case SystemLanguage.Greek:
                        isTileOccupied[8, 31] = true;
                        break;
                    case SystemLanguage.Hebrew:
                        isTileOccupied[10, 34] = true;
                        break;
                    case SystemLanguage.Hungarian:
                        isTileOccupied[6, 31] = true;
                        break;
                    case SystemLanguage.Icelandic:
                        isTileOccupied[4, 23] = true;
                        break;
                    case SystemLanguage.Indonesian:
                        isTileOccupied[19, 50] = true;
                        break;
                    case SystemLanguage.Italian:
                        isTileOccupied[8, 30] = true;
                        break;
                    case SystemLanguage.Japanese:
                        isTileOccupied[9, 54] = true;
                        break;
                    case SystemLanguage.Korean:
                        isTileOccupied[9, 52] = true;
                        break;
                    case SystemLanguage.Latvian:
                        isTileOccupied[4, 32] = true;
                        break;
                    case SystemLanguage.Lithuanian:
                        isTileOccupied[5, 32] = true;
                        break;
                    case SystemLanguage.Norwegian:
                        isTileOccupied[3, 29] = true;
                        break;
                    case SystemLanguage.Polish:
                        isTileOccupied[5, 31] = true;
                        break;
                    case SystemLanguage.Portuguese:
                        isTileOccupied[23, 17] = true;
                        break;
                    case SystemLanguage.Romanian:
                        isTileOccupied[6, 32] = true;
                        break;
                    case SystemLanguage.Russian:
                        isTileOccupied[5, 34] = true;
                        break;
                    case SystemLanguage.SerboCroatian:
                        isTileOccupied[7, 31] = true;
                        break;
                    case SystemLanguage.Slovak:
                        isTileOccupied[6, 31] = true;
                        break;
                    case SystemLanguage.Slovenian:
                        isTileOccupied[7, 31] = true;
                        break;
                    case SystemLanguage.Spanish:
                        isTileOccupied[9, 25] = true;
                        break;
                    case SystemLanguage.Swedish:
                        isTileOccupied[3, 30] = true;
                        break;
                    case SystemLanguage.Thai:
                        isTileOccupied[14, 47] = true;
                        break;
                    case SystemLanguage.Turkish:
                        isTileOccupied[8, 33] = true;
                        break;
                    case SystemLanguage.Ukrainian:
                        isTileOccupied[6, 33] = true;
                        break;
                    case SystemLanguage.Unknown:
                        isTileOccupied[9, 40] = true;
                        break;
                    case SystemLanguage.Vietnamese:
                        isTileOccupied[14, 48] = true;
                        break;
                }
                // The mask is saved before RefreshMap because RefreshMap reloads it from storage,
                // so the new entry would otherwise be lost.
                ES2.Save<bool>(isTileOccupied, "myFile.txt?tag=isTileOccupied");
                RefreshMap();
                // If the start choice produced no occupied land cell (an unlisted language, or a
                // chosen cell that is not land and so is ignored by RefreshMap), [9, 40] is used
                // so growth has a source.
                if (babyTiles == 0) {
                    isTileOccupied[9, 40] = true;
                    ES2.Save<bool>(isTileOccupied, "myFile.txt?tag=isTileOccupied");
                    RefreshMap();
                }
            }
            else {

                // Candidates are unoccupied land cells orthogonally next to an occupied land cell.
                // A cell that borders two occupied cells is added once for each, which doubles its
                // chance of being picked. The edge checks keep indices within rows 0-29 and
                // columns 0-60.
                List<int[]> emptyCandidates = new List<int[]>();
                for (int k = 0; k < mapArray.GetLength(0); k++) {
                    for (int j = 0; j < mapArray.GetLength(1); j++) {
                        // These six cells form an island with no land neighbour and no cross-water
                        // link. They are never used as sources here and become candidates only
                        // through the landmark rule below.
                        if ((k == 20 && j == 42) || (k == 20 && j == 44) || (k == 21 && j == 42) || (k == 21 && j == 43) || (k == 21 && j == 44) || (k == 22 && j == 43))
                            continue;
                        if (mapArray[k, j].isLand && mapArray[k, j].isOccupied) {
                            if (j + 1 <= 60 && mapArray[k, j + 1].isLand && !mapArray[k, j + 1].isOccupied)
                                emptyCandidates.Add(new int[] { k, j + 1 });
                            if (j - 1 >= 0 && mapArray[k, j - 1].isLand && !mapArray[k, j - 1].isOccupied)
                                emptyCandidates.Add(new int[] { k, j - 1 });
                            if (k + 1 < 30 && mapArray[k + 1, j].isLand && !mapArray[k + 1, j].isOccupied)
                                emptyCandidates.Add(new int[] { k + 1, j });
                            if (k - 1 >= 0 && mapArray[k - 1, j].isLand && !mapArray[k - 1, j].isOccupied)
                                emptyCandidates.Add(new int[] { k - 1, j });
                        }
                    }
                }
                // Links are checked both ways: whichever end is occupied makes the other end a
                // candidate.
                foreach (KeyValuePair<int[], int[]> item in connectedTiles) {
                    if (mapArray[item.Key[0], item.Key[1]].isOccupied && !mapArray[item.Value[0], item.Value[1]].isOccupied && !emptyCandidates.Contains(item.Value))
                        emptyCandidates.Add(item.Value);
                    if (mapArray[item.Value[0], item.Value[1]].isOccupied && !mapArray[item.Key[0], item.Key[1]].isOccupied && !emptyCandidates.Contains(item.Key))
                        emptyCandidates.Add(item.Key);
                } // connected tiles
                // Counts discovered landmarks by indexing landmarkUserData with keys 0 to Count -
                // 1, relying on the contiguous keys created in SetMap.
                int landmarkCount = 0;
                for (int m = 0; m < GameManager.Instance.landmarkUserData.Count; m++) {
                    if (GameManager.Instance.landmarkUserData[m])
                        landmarkCount++;
                }
                // With at least 20 of the 21 landmarks found, the five other island cells become
                // candidates. [21, 43], which holds landmark 20, is offered only once all five of
                // them are occupied.
                if (landmarkCount >= 20) {
                    if (!mapArray[20, 42].isOccupied)
                        emptyCandidates.Add(new int[] { 20, 42 });
                    if (!mapArray[20, 44].isOccupied)
                        emptyCandidates.Add(new int[] { 20, 44 });
                    if (!mapArray[21, 42].isOccupied)
                        emptyCandidates.Add(new int[] { 21, 42 });
                    if (!mapArray[21, 44].isOccupied)
                        emptyCandidates.Add(new int[] { 21, 44 });
                    if (!mapArray[22, 43].isOccupied)
                        emptyCandidates.Add(new int[] { 22, 43 });

                    if (mapArray[20, 42].isOccupied && mapArray[20, 44].isOccupied && mapArray[21, 42].isOccupied && mapArray[21, 44].isOccupied && mapArray[22, 43].isOccupied && !mapArray[21, 43].isOccupied)
                        emptyCandidates.Add(new int[] { 21, 43 });
                }

                // No candidate means no reachable free land. The method returns, and the remaining
                // cells of this loop are not placed, even though population and toBeAddedTiles
                // were already saved.
                if (emptyCandidates.Count == 0 || emptyCandidates == null)
                    return;
                // With int bounds the maximum is excluded, so the index runs from 0 to Count - 1
                // and every entry can be chosen.
                int random = Random.Range(0, emptyCandidates.Count);
                int line = emptyCandidates[random][0];
                int column = emptyCandidates[random][1];
                isTileOccupied[line, column] = true;
                emptyCandidates.Clear();
                // Saved before RefreshMap for the same reason as the first placement: RefreshMap
                // reloads the mask from storage.
                ES2.Save<bool>(isTileOccupied, "myFile.txt?tag=isTileOccupied");
                RefreshMap();
            }
        }
    }
    #endregion

    #region Visual Handle
    /// <summary>
    /// Rebuilds the world-map visuals from mapArray: counter text, landmark shadows, a border ring,
    /// and one pooled object per cell. It then removes fog next to occupied cells and starts the
    /// bounce coroutine. Cell [row, column] is placed at x = -1009.75 + 35 × column and y = 381.5 -
    /// 35 × row; e.g. [2, 4] lands at (-869.75, 311.5).
    /// </summary>
    private void SetTilesOnMap() {
        float startWidthPosition = -1009.75f, startheightPosition = 381.5f, prefabWidth = 35f;
        GameObject[,] tileGameObjects = new GameObject[30, 61];
        babyTilesOnMap.Clear();
        population = ES2.Load<long>("population");

        // The display flags are reloaded from storage so the last choice saved by Abbreviate is
        // shown.
        abbreviated = ES2.Load<bool>("abbreviated");
        abbreviatedByTile = ES2.Load<bool>("abbreviatedByTile");

        #region Population Text
        // Commas just before the decimal point divide by 1,000 each: 1,234,567,890 shows as
        // 1.235B, 12,345,678 as 12.35M and 12,345 as 12.3K. The invariant culture keeps '.' as the
        // decimal separator, while the full view uses N0 with the current culture's grouping.
        if (abbreviated) {
            if (population > 999999999)
                populationText.text = population.ToString("0,,,.###B", System.Globalization.CultureInfo.InvariantCulture);
            else if (population > 999999)
                populationText.text = population.ToString("0,,.##M", System.Globalization.CultureInfo.InvariantCulture);
            else if (population > 999)
                populationText.text = population.ToString("0,.#K", System.Globalization.CultureInfo.InvariantCulture);
            else
                populationText.text = population.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
        else
            populationText.text = population.ToString("N0");

        // Tile mode overwrites the text just set with babyTiles, the occupied-cell count.
        if (abbreviatedByTile) {
            populationLabel.text = "Conquered   Areas";
            populationText.text = babyTiles.ToString();
        } else
            populationLabel.text = "Population";
        #endregion

        #region ShowLandmarks
        // Every shadow starts visible and is hidden below for each occupied landmark cell. Shadow
        // 20 and lastIslandCover swap at 20 discovered landmarks, the same threshold at which
        // IncreasePopulation opens the last island. landmarkShadow must hold at least 21 entries.
        for (int i = 0; i < landmarkShadow.Count; i++)
            landmarkShadow[i].SetActive(true);
        lastIslandCover.SetActive(true);

        landmarkShadow[20].SetActive(false);

        int landmarkCount = 0;
        for (int i = 0; i < GameManager.Instance.landmarkUserData.Count; i++) {
            if (GameManager.Instance.landmarkUserData[i])
                landmarkCount++;
        }
        if (landmarkCount >= 20) {
            lastIslandCover.SetActive(false);
            landmarkShadow[20].SetActive(true);
        }
        #endregion

        // Holds the border pieces that sit beside land cells on the map edge, at fixed indices 0-9
        // read after the cell loops. Each Insert index equals the list's count at that moment, so
        // the four border loops must stay in this order or Insert goes out of range.
        List<GameObject> fogObjList = new List<GameObject>();

        #region CreateNoBabyTile
        // Top border, one row above row 0, one piece per column. Indices 0-6 record the pieces
        // above the row-0 land cells in columns 17, 18 and 20-24.
        for (int i = 0; i < mapArray.GetLength(1); i++) {
            GameObject tile = GameManager.Instance.PopFromPool(-4, fogsAndBabies.transform);
            tile.transform.SetParent(fogsAndBabies.transform);

            tile.transform.localPosition = new Vector3(startWidthPosition + (prefabWidth * i), startheightPosition + prefabWidth, 0f);
            tile.SetActive(true);
            tile.transform.localScale = new Vector3(1f, 1f, 1f);

            if (i == 17)   //1st Line starts 17 
                fogObjList.Insert(0, tile);
            if (i == 18)
                fogObjList.Insert(1, tile);
            if (i == 20)
                fogObjList.Insert(2, tile);
            if (i == 21)
                fogObjList.Insert(3, tile);
            if (i == 22)
                fogObjList.Insert(4, tile);
            if (i == 23)
                fogObjList.Insert(5, tile);
            if (i == 24)
                fogObjList.Insert(6, tile);
        }

        // Left border, one cell left of column 0; index 7 is the piece beside land cell [13, 0].
        for (int i = 0; i < mapArray.GetLength(0); i++) {
            GameObject tile = GameManager.Instance.PopFromPool(-4, fogsAndBabies.transform);
            tile.transform.SetParent(fogsAndBabies.transform);

            tile.transform.localPosition = new Vector3(startWidthPosition - prefabWidth, startheightPosition - (prefabWidth * i), 0f);
            tile.SetActive(true);
            tile.transform.localScale = new Vector3(1f, 1f, 1f);

            if (i == 13)    //starts 13
                fogObjList.Insert(7, tile);
        }

        // Right border: 2100 = 35 × 60, so x lies one cell right of column 60. Index 8 is the
        // piece beside land cell [26, 60].
        for (int i = 0; i < mapArray.GetLength(0); i++) {
            GameObject tile = GameManager.Instance.PopFromPool(-4, fogsAndBabies.transform);
            tile.transform.SetParent(fogsAndBabies.transform);

            tile.transform.localPosition = new Vector3(startWidthPosition + 2100f + prefabWidth, startheightPosition - (prefabWidth * i), 0f);
            tile.SetActive(true);
            tile.transform.localScale = new Vector3(1f, 1f, 1f);

            if (i == 26)    //starts 26
                fogObjList.Insert(8, tile);
        }

        // Bottom border: 1015 = 35 × 29, so y lies one cell below row 29. Index 9 is the piece
        // below land cell [29, 15].
        for (int i = 0; i < mapArray.GetLength(1); i++) {
            GameObject tile = GameManager.Instance.PopFromPool(-4, fogsAndBabies.transform);
            tile.transform.SetParent(fogsAndBabies.transform);

            tile.transform.localPosition = new Vector3(startWidthPosition + (prefabWidth * i), startheightPosition - 1015f - prefabWidth, 0f);
            tile.SetActive(true);
            tile.transform.localScale = new Vector3(1f, 1f, 1f);

            if (i == 15)   //29th Line starts 15 
                fogObjList.Insert(9, tile);
        }

        // The four corner pieces close the ring; they are not kept in fogObjList, so no occupancy
        // check removes them.
        GameObject tileBB = GameManager.Instance.PopFromPool(-4, fogsAndBabies.transform);
        tileBB.transform.SetParent(fogsAndBabies.transform);
        tileBB.transform.localPosition = new Vector3(startWidthPosition - prefabWidth, startheightPosition + prefabWidth, 0f);
        tileBB.SetActive(true);
        tileBB.transform.localScale = new Vector3(1f, 1f, 1f);

        GameObject tileAB = GameManager.Instance.PopFromPool(-4, fogsAndBabies.transform);
        tileAB.transform.SetParent(fogsAndBabies.transform);
        tileAB.transform.localPosition = new Vector3(startWidthPosition + 2100f + prefabWidth, startheightPosition + prefabWidth, 0f);
        tileAB.SetActive(true);
        tileAB.transform.localScale = new Vector3(1f, 1f, 1f);

        GameObject tileBD = GameManager.Instance.PopFromPool(-4, fogsAndBabies.transform);
        tileBD.transform.SetParent(fogsAndBabies.transform);
        tileBD.transform.localPosition = new Vector3(startWidthPosition - prefabWidth, startheightPosition - 1015f - prefabWidth, 0f);
        tileBD.SetActive(true);
        tileBD.transform.localScale = new Vector3(1f, 1f, 1f);

        GameObject tileAD = GameManager.Instance.PopFromPool(-4, fogsAndBabies.transform);
        tileAD.transform.SetParent(fogsAndBabies.transform);
        tileAD.transform.localPosition = new Vector3(startWidthPosition + 2100f + prefabWidth, startheightPosition - 1015f - prefabWidth, 0f);
        tileAD.SetActive(true);
        tileAD.transform.localScale = new Vector3(1f, 1f, 1f);
        #endregion

        #region CreateBabyTiles
        // Occupied landmark cells only hide their shadow and get no object. Other occupied cells
        // get a -5 pool object that is added to babyTilesOnMap and hidden when isBabyVisible is
        // off. Every other cell, water or free land, gets a -4 object stored in tileGameObjects
        // for the next pass.
        for (int i = 0; i < mapArray.GetLength(0); i++) {
            for (int j = 0; j < mapArray.GetLength(1); j++) {
                if (mapArray[i, j].isLand && mapArray[i, j].isOccupied) {
                    if (mapArray[i, j].landmarkNumber >= 0) {
                        landmarkShadow[mapArray[i, j].landmarkNumber].SetActive(false);
                    }
                    else {
                        GameObject tile = GameManager.Instance.PopFromPool(-5, fogsAndBabies.transform);
                        tile.transform.SetParent(fogsAndBabies.transform);

                        tile.transform.localPosition = new Vector3(startWidthPosition + (prefabWidth * j), startheightPosition - (prefabWidth * i), 0f);
                        tile.SetActive(true);
                        babyTilesOnMap.Add(tile);
                        tile.transform.localScale = new Vector3(1f, 1f, 1f);

                        if (!GameManager.Instance.isBabyVisible)
                            tile.SetActive(false);
                    }
                }
                else {
                    GameObject tile = GameManager.Instance.PopFromPool(-4, fogsAndBabies.transform);
                    tile.transform.SetParent(fogsAndBabies.transform);

                    tile.transform.localPosition = new Vector3(startWidthPosition + (prefabWidth * j), startheightPosition - (prefabWidth * i), 0f);
                    tile.SetActive(true);
                    tile.transform.localScale = new Vector3(1f, 1f, 1f);
                    tileGameObjects[i, j] = tile;
                }
            }
        }

        // Each occupied cell returns the objects on its four orthogonal neighbours to the pool,
        // clearing a one-cell margin around the occupied area. Null entries are cells that
        // received no -4 object, and inactive objects are skipped.
        for (int i = 0; i < mapArray.GetLength(0); i++) {
            for (int j = 0; j < mapArray.GetLength(1); j++) {

                if (mapArray[i, j].isLand && mapArray[i, j].isOccupied) {
                    if (j + 1 <= 60 && tileGameObjects[i, j + 1] != null && tileGameObjects[i, j + 1].activeSelf)
                        tileGameObjects[i, j + 1].GetComponent<UIPrefabController>().GoBackToPool();
                    if (j - 1 >= 0 && tileGameObjects[i, j - 1] != null && tileGameObjects[i, j - 1].activeSelf)
                        tileGameObjects[i, j - 1].GetComponent<UIPrefabController>().GoBackToPool();
                    if (i + 1 < 30 && tileGameObjects[i + 1, j] != null && tileGameObjects[i + 1, j].activeSelf)
                        tileGameObjects[i + 1, j].GetComponent<UIPrefabController>().GoBackToPool();
                    if (i - 1 >= 0 && tileGameObjects[i - 1, j] != null && tileGameObjects[i - 1, j].activeSelf)
                        tileGameObjects[i - 1, j].GetComponent<UIPrefabController>().GoBackToPool();
                }
            }
        }

        // Applies the same margin rule to border pieces beside edge land cells, using the fixed
        // fogObjList indices.
        if (mapArray[0, 17].isOccupied)  //line 1
            fogObjList[0].GetComponent<UIPrefabController>().GoBackToPool();
        if (mapArray[0, 18].isOccupied)
            fogObjList[1].GetComponent<UIPrefabController>().GoBackToPool();
        if (mapArray[0, 20].isOccupied)
            fogObjList[2].GetComponent<UIPrefabController>().GoBackToPool();
        if (mapArray[0, 21].isOccupied)
            fogObjList[3].GetComponent<UIPrefabController>().GoBackToPool();
        if (mapArray[0, 22].isOccupied)
            fogObjList[4].GetComponent<UIPrefabController>().GoBackToPool();
        if (mapArray[0, 23].isOccupied)
            fogObjList[5].GetComponent<UIPrefabController>().GoBackToPool();
        if (mapArray[0, 24].isOccupied)
            fogObjList[6].GetComponent<UIPrefabController>().GoBackToPool();
        if (mapArray[13, 0].isOccupied)
            fogObjList[7].GetComponent<UIPrefabController>().GoBackToPool();
        if (mapArray[26, 60].isOccupied)
            fogObjList[8].GetComponent<UIPrefabController>().GoBackToPool();
        if (mapArray[29, 15].isOccupied)
            fogObjList[9].GetComponent<UIPrefabController>().GoBackToPool();
        // [10, 19] is the water cell above the link between [11, 18] and [11, 20]; its object is
        // removed only when both ends of the link are occupied.
        if (mapArray[11, 18].isOccupied && mapArray[11, 20].isOccupied)
            tileGameObjects[10, 19].GetComponent<UIPrefabController>().GoBackToPool();

        // 21 discovered landmarks means all of them; the big fog is hidden and every active object
        // tagged Fog is returned to the pool.
        if (landmarkCount >= 21) {
            bigFog.SetActive(false);
            GameObject[] allFogList = GameObject.FindGameObjectsWithTag("Fog");
            foreach (GameObject item in allFogList) {
                if (item.activeSelf)
                    item.gameObject.GetComponent<UIPrefabController>().GoBackToPool();
            }
        }
        #endregion

        // The handle is stored so CLEAR_SCENE can stop this coroutine.
        JumpBaby = JumpBabyCoroutine();
        StartCoroutine(JumpBaby);
    }
    /// <summary>
    /// Each call advances the counter display one step and saves each flag it changes: tile count
    /// (byTile on, abbreviated off), then shortened population, then full population with
    /// separators, then back to tile count. If both flags are on, no branch matches and nothing
    /// changes; Start clears abbreviated in that case.
    /// </summary>
    public void Abbreviate() {
        population = ES2.Load<long>("population");

        abbreviated = ES2.Load<bool>("abbreviated");
        abbreviatedByTile = ES2.Load<bool>("abbreviatedByTile");
        if (abbreviatedByTile && !abbreviated) {
            abbreviatedByTile = false;
            ES2.Save<bool>(abbreviatedByTile, "abbreviatedByTile");
            GameManager.Instance.abbreviatedByTiles = false;
            abbreviated = true;
            ES2.Save<bool>(abbreviated, "abbreviated");
            populationLabel.text = "Population";

            // Same K/M/B formatting as in SetTilesOnMap.
            if (population > 999999999)
                populationText.text = population.ToString("0,,,.###B", System.Globalization.CultureInfo.InvariantCulture);
            else if (population > 999999)
                populationText.text = population.ToString("0,,.##M", System.Globalization.CultureInfo.InvariantCulture);
            else if (population > 999)
                populationText.text = population.ToString("0,.#K", System.Globalization.CultureInfo.InvariantCulture);
            else
                populationText.text = population.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
        else if (!abbreviatedByTile && abbreviated) {
            abbreviated = false;
            ES2.Save<bool>(abbreviated, "abbreviated");
            populationLabel.text = "Population";
            populationText.text = population.ToString("N0");
        }
        else if (!abbreviatedByTile && !abbreviated) {
            abbreviatedByTile = true;
            ES2.Save<bool>(abbreviatedByTile, "abbreviatedByTile");
            GameManager.Instance.abbreviatedByTiles = true;
            populationLabel.text = "Conquered   Areas";
            populationText.text = babyTiles.ToString();
        }
    }
    /// <summary>
    /// Bounces each visible baby tile in turn while scene build index 3 is active: up 5 units at
    /// 100 units per second, then down until it passes its start, then snapped back to the stored
    /// position so per-frame steps do not drift. Each full pass ends with a 2-second wait. The
    /// outer loop ends when the list is empty, so with no baby tiles the coroutine finishes at
    /// once.
    /// </summary>
    public IEnumerator JumpBabyCoroutine() {
        while (SceneManager.GetActiveScene().buildIndex == 3 && babyTilesOnMap != null && babyTilesOnMap.Count > 0) {
            for (int i = 0; i < babyTilesOnMap.Count; i++) {
                // Tiles are skipped while hidden or while the landmark scroll view is open, but
                // the 2-second wait still runs.
                if (GameManager.Instance.isBabyVisible && !landmarkScrollView.activeSelf) {
                    Vector3 defaultPosition = babyTilesOnMap[i].transform.localPosition;
                    while (babyTilesOnMap[i].transform.localPosition.y < defaultPosition.y + 5f) {
                        babyTilesOnMap[i].transform.localPosition = new Vector3(babyTilesOnMap[i].transform.localPosition.x, babyTilesOnMap[i].transform.localPosition.y + (100f * Time.deltaTime), babyTilesOnMap[i].transform.localPosition.z);
                        yield return null;
                    }
                    while (babyTilesOnMap[i].transform.localPosition.y >= defaultPosition.y) {
                        babyTilesOnMap[i].transform.localPosition = new Vector3(babyTilesOnMap[i].transform.localPosition.x, babyTilesOnMap[i].transform.localPosition.y - (100f * Time.deltaTime), babyTilesOnMap[i].transform.localPosition.z);
                        yield return null;
                    }
                    babyTilesOnMap[i].transform.localPosition = defaultPosition;
                }
            }
            yield return new WaitForSeconds(2f);
        }
    }
    #endregion

    public void OnEvent(EVENT_TYPE Event_Type, Component Sender, object Param = null) {
        switch (Event_Type) {
            case EVENT_TYPE.SUCCESS:
                // IncreasePopulation runs 2 seconds later through Invoke, which finds it by its
                // name string, so renaming the method would stop success rewards without a compile
                // error.
                Invoke("IncreasePopulation", 2f);
                break;
            case EVENT_TYPE.INCREASE_BABY_BY_CHANCE:
                // The flag must be set before the call; IncreasePopulation resets it.
                isByChance = true;
                IncreasePopulation();
                break;
            case EVENT_TYPE.GO_WORLD_MAP:
                // The map rect is reset to a centre pivot, unit scale and the origin before a new
                // PinchableScrollRect is attached with low elasticity and deceleration.
                // CLEAR_SCENE destroys that component, so the two events are meant to come in
                // pairs.
                worldMap.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
                worldMap.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
                worldMap.transform.localPosition = new Vector3(0f, 0f, 0f);
                PinchableScrollRect pinchableScrollRect = scrollView.AddComponent<PinchableScrollRect>();
                pinchableScrollRect.content = worldMap.GetComponent<RectTransform>();
                pinchableScrollRect.elasticity = 0.05f;
                pinchableScrollRect.decelerationRate = 0.0001f;
                SetTilesOnMap();

                // Visiting the map clears the new-landmark flag and saves it.
                GameManager.Instance.haveNewLandmark = false;
                ES2.Save<bool>(GameManager.Instance.haveNewLandmark, "haveNewLandmark");
                break;
            case EVENT_TYPE.BABY_VISUAL_SWITCH:
                // Toggles every baby tile and saves isBabyVisible, which SetTilesOnMap and the
                // bounce coroutine also read.
                if (GameManager.Instance.isBabyVisible) {
                    for (int i = 0; i < babyTilesOnMap.Count; i++)
                        babyTilesOnMap[i].SetActive(false);
                    GameManager.Instance.isBabyVisible = false;
                    ES2.Save<bool>(GameManager.Instance.isBabyVisible, "isBabyVisible");
                }
                else {
                    for (int i = 0; i < babyTilesOnMap.Count; i++)
                        babyTilesOnMap[i].SetActive(true);
                    GameManager.Instance.isBabyVisible = true;
                    ES2.Save<bool>(GameManager.Instance.isBabyVisible, "isBabyVisible");
                }
                break;
            case EVENT_TYPE.CLEAR_SCENE:
                if (JumpBaby != null)
                    if (SceneManager.GetActiveScene().buildIndex == 3)
                        StopCoroutine(JumpBaby);
                worldMap.transform.localPosition = new Vector3(0f, 0f, 0f);
                worldMap.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
                worldMap.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
                // Hidden baby tiles are reactivated before GoBackToPool. The list is then emptied,
                // so BABY_VISUAL_SWITCH and the bounce loop no longer reach those pooled objects.
                for (int i = 0; i < babyTilesOnMap.Count; i++) {
                    if (!babyTilesOnMap[i].activeSelf) {
                        babyTilesOnMap[i].SetActive(true);
                        babyTilesOnMap[i].GetComponent<UIPrefabController>().GoBackToPool();
                    }
                }
                babyTilesOnMap.Clear();
                // Removes the scroll component added by GO_WORLD_MAP.
                Destroy(scrollView.gameObject.GetComponent<PinchableScrollRect>());
                worldMap.transform.localPosition = new Vector3(0f, 0f, 0f);
                worldMap.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
                worldMap.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
                break;
        }
    }
    /// <summary>
    /// One map cell. isLand is set by SetMap and isOccupied only by RefreshMap. landmarkNumber is
    /// -1 for ordinary cells and 0-20 for landmark cells.
    /// </summary>
    public class Tile {
        public bool isLand;
        public bool isOccupied;
        public int landmarkNumber = -1;
        public Tile() {
            isLand = false;
            isOccupied = false;
            landmarkNumber = -1;
        }
    }
}
