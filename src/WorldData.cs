/*
 * Collects per-world layout data set in the inspector into indexable nested lists during Awake.
 * Each of six worlds has six int lists, grouped into world_N in the order grounds, background,
 * backObjects1 to 4, and worldList holds world_0 to world_5 by index. Start positions and spacing
 * distances exist only for background and the four back-object layers, five per world, gathered
 * into firstBackObjectPosList and backObjectDistanceList, so their index i matches world_N[i + 1].
 * Grounds instead use the shared firstGroundPos and the Y limits. Other code should read these
 * lists only after Awake has run.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldData : MonoBehaviour {

  // 세계관 배열 펼쳐놓는 위치들, 배경 프리팹 간격들, 잔디밭 위치의 최대치, 최소치 등등을 설정한다.
  public List<int> grounds_World0 = new List<int>();
  /// <summary>
  /// Ends up at world_0[1] in Awake, while its start position and distance sit at index 0 of the
  /// per-world position and distance lists.
  /// </summary>
  public List<int> background_World0 = new List<int>();
  /// <summary>
  /// Ends up at world_0[2]; its position and distance are at index 1.
  /// </summary>
  public List<int> backObjects1_World0 = new List<int>();
  public List<int> backObjects2_World0 = new List<int>();
  public List<int> backObjects3_World0 = new List<int>();
  /// <summary>
  /// Ends up at world_0[5], the last slot; its position and distance are at index 4.
  /// </summary>
  public List<int> backObjects4_World0 = new List<int>();
  /// <summary>
  /// Unity does not serialize nested lists, so this starts empty and holds only the six references
  /// Awake adds; edits to the contents of grounds_World0 and the rest after Awake are therefore
  /// visible through it.
  /// </summary>
  public List<List<int>> world_0 = new List<List<int>>();

  /// <summary>
  /// World 1 repeats world 0's six-list layout, and each later world does the same with its own
  /// suffix.
  /// </summary>
  public List<int> grounds_World1 = new List<int>();
  public List<int> background_World1 = new List<int>();
  public List<int> backObjects1_World1 = new List<int>();
  public List<int> backObjects2_World1 = new List<int>();
  public List<int> backObjects3_World1 = new List<int>();
  public List<int> backObjects4_World1 = new List<int>();
  public List<List<int>> world_1 = new List<List<int>>();

  public List<int> grounds_World2 = new List<int>();
  public List<int> background_World2 = new List<int>();
  public List<int> backObjects1_World2 = new List<int>();
  public List<int> backObjects2_World2 = new List<int>();
  public List<int> backObjects3_World2 = new List<int>();
  public List<int> backObjects4_World2 = new List<int>();
  public List<List<int>> world_2 = new List<List<int>>();

  public List<int> grounds_World3 = new List<int>();
  public List<int> background_World3 = new List<int>();
  public List<int> backObjects1_World3 = new List<int>();
  public List<int> backObjects2_World3 = new List<int>();
  public List<int> backObjects3_World3 = new List<int>();
  public List<int> backObjects4_World3 = new List<int>();
  public List<List<int>> world_3 = new List<List<int>>();

  public List<int> grounds_World4 = new List<int>();
  public List<int> background_World4 = new List<int>();
  public List<int> backObjects1_World4 = new List<int>();
  public List<int> backObjects2_World4 = new List<int>();
  public List<int> backObjects3_World4 = new List<int>();
  public List<int> backObjects4_World4 = new List<int>();
  public List<List<int>> world_4 = new List<List<int>>();

  public List<int> grounds_World5 = new List<int>();
  public List<int> background_World5 = new List<int>();
  public List<int> backObjects1_World5 = new List<int>();
  public List<int> backObjects2_World5 = new List<int>();
  public List<int> backObjects3_World5 = new List<int>();
  public List<int> backObjects4_World5 = new List<int>();
  /// <summary>
  /// world_5 is the last group, so valid world indices for worldList and the two parallel lists run
  /// from 0 to 5.
  /// </summary>
  public List<List<int>> world_5 = new List<List<int>>();

  /// <summary>
  /// Indexed as worldList[world][layer][entry]; for example worldList[2][3][0] is the first entry
  /// of backObjects2_World2, because layer 3 of world_2 is backObjects2.
  /// </summary>
  public List<List<List<int>>> worldList = new List<List<List<int>>>();

  /// <summary>
  /// Grounds have no slot in the per-world position lists, so this single vector is their only
  /// start position; its Y of -106 equals infiniteGroundPosY.
  /// </summary>
  public Vector3 firstGroundPos = new Vector3(-228, -106, 0); // 기본 배경들의 최초 위치
  /// <summary>
  /// Together with maxGroundPosY this spans 76 units, from -118 up to -42.
  /// </summary>
  public float minGroundPosY = -118; // 맵을 처음에 설정해 놨을 때 땅덩어리가 제일 낮은 경우에는 조정되지 않는다.
  public float maxGroundPosY = -42; // 마찬가지로 땅덩어리가 제일 높은 경우에는 조정되지 않는다.
  public float infiniteGroundPosY = -106; // 무한 모드시 최초이자 고정된 땅덩어리 위치
  /// <summary>
  /// Lies inside that span, 33 units above infiniteGroundPosY: -73 minus -106 is 33.
  /// </summary>
  public float waterPosY = -73; // 물 위치

  /// <summary>
  /// Starts as the zero vector until the inspector supplies a value; Awake copies whatever it holds
  /// at that moment.
  /// </summary>
  public Vector3 World0FirstBackgroundPos = new Vector3();
  public Vector3 World0FirstBackObject1Pos = new Vector3();
  public Vector3 World0FirstBackObject2Pos = new Vector3();
  public Vector3 World0FirstBackObject3Pos = new Vector3();
  public Vector3 World0FirstBackObject4Pos = new Vector3();
  /// <summary>
  /// Private, so not serialized: it starts empty and gets five copies in Awake, background first.
  /// </summary>
  List<Vector3> World0FirstBackObjectPos = new List<Vector3>();
  public Vector3 World1FirstBackgroundPos = new Vector3();
  public Vector3 World1FirstBackObject1Pos = new Vector3();
  public Vector3 World1FirstBackObject2Pos = new Vector3();
  public Vector3 World1FirstBackObject3Pos = new Vector3();
  public Vector3 World1FirstBackObject4Pos = new Vector3();
  List<Vector3> World1FirstBackObjectPos = new List<Vector3>();
  public Vector3 World2FirstBackgroundPos = new Vector3();
  public Vector3 World2FirstBackObject1Pos = new Vector3();
  public Vector3 World2FirstBackObject2Pos = new Vector3();
  public Vector3 World2FirstBackObject3Pos = new Vector3();
  public Vector3 World2FirstBackObject4Pos = new Vector3();
  List<Vector3> World2FirstBackObjectPos = new List<Vector3>();
  public Vector3 World3FirstBackgroundPos = new Vector3();
  public Vector3 World3FirstBackObject1Pos = new Vector3();
  public Vector3 World3FirstBackObject2Pos = new Vector3();
  public Vector3 World3FirstBackObject3Pos = new Vector3();
  public Vector3 World3FirstBackObject4Pos = new Vector3();
  List<Vector3> World3FirstBackObjectPos = new List<Vector3>();
  public Vector3 World4FirstBackgroundPos = new Vector3();
  public Vector3 World4FirstBackObject1Pos = new Vector3();
  public Vector3 World4FirstBackObject2Pos = new Vector3();
  public Vector3 World4FirstBackObject3Pos = new Vector3();
  public Vector3 World4FirstBackObject4Pos = new Vector3();
  List<Vector3> World4FirstBackObjectPos = new List<Vector3>();
  public Vector3 World5FirstBackgroundPos = new Vector3();
  public Vector3 World5FirstBackObject1Pos = new Vector3();
  public Vector3 World5FirstBackObject2Pos = new Vector3();
  public Vector3 World5FirstBackObject3Pos = new Vector3();
  public Vector3 World5FirstBackObject4Pos = new Vector3();
  /// <summary>
  /// Vector3 is a struct, so the list holds copies; moving World5FirstBackgroundPos after Awake
  /// leaves this list unchanged.
  /// </summary>
  List<Vector3> World5FirstBackObjectPos = new List<Vector3>();
  /// <summary>
  /// Indexed as [world][i] with i from 0 to 4; firstBackObjectPosList[3][2] is
  /// World3FirstBackObject2Pos, which pairs with worldList[3][3].
  /// </summary>
  public List<List<Vector3>> firstBackObjectPosList = new List<List<Vector3>>();

  /// <summary>
  /// Unset distances stay 0; like the positions, these floats are copied by value into the lists in
  /// Awake.
  /// </summary>
  public float World0BackgroundDistance;
  public float World0BackObject1Distance;
  public float World0BackObject2Distance;
  public float World0BackObject3Distance;
  public float World0BackObject4Distance;
  /// <summary>
  /// Private and not serialized, so it starts empty; Awake fills it with five values in the same
  /// order as the position list.
  /// </summary>
  List<float> World0BackObjectDistance = new List<float>();
  public float World1BackgroundDistance;
  public float World1BackObject1Distance;
  public float World1BackObject2Distance;
  public float World1BackObject3Distance;
  public float World1BackObject4Distance;
  List<float> World1BackObjectDistance = new List<float>();
  public float World2BackgroundDistance;
  public float World2BackObject1Distance;
  public float World2BackObject2Distance;
  public float World2BackObject3Distance;
  public float World2BackObject4Distance;
  List<float> World2BackObjectDistance = new List<float>();
  public float World3BackgroundDistance;
  public float World3BackObject1Distance;
  public float World3BackObject2Distance;
  public float World3BackObject3Distance;
  public float World3BackObject4Distance;
  List<float> World3BackObjectDistance = new List<float>();
  public float World4BackgroundDistance;
  public float World4BackObject1Distance;
  public float World4BackObject2Distance;
  public float World4BackObject3Distance;
  public float World4BackObject4Distance;
  List<float> World4BackObjectDistance = new List<float>();
  public float World5BackgroundDistance;
  public float World5BackObject1Distance;
  public float World5BackObject2Distance;
  public float World5BackObject3Distance;
  public float World5BackObject4Distance;
  List<float> World5BackObjectDistance = new List<float>();
  /// <summary>
  /// backObjectDistanceList[1][0] is World1BackgroundDistance, pairing with
  /// firstBackObjectPosList[1][0] and worldList[1][1] for the same background layer.
  /// </summary>
  public List<List<float>> backObjectDistanceList = new List<List<float>>();

  /// <summary>
  /// Unity calls Awake once in the component's lifetime, before its Start and after inspector
  /// values are applied, so the copies taken here reflect inspector settings; the order of each
  /// group of Adds below fixes what an index means.
  /// </summary>
  void Awake() {
    // The order here defines layer indices 0 to 5; inserting or reordering an Add shifts the
    // indices every reader relies on.
    world_0.Add(grounds_World0);
    world_0.Add(background_World0);
    world_0.Add(backObjects1_World0);
    world_0.Add(backObjects2_World0);
    world_0.Add(backObjects3_World0);
    world_0.Add(backObjects4_World0);
    world_1.Add(grounds_World1);
    world_1.Add(background_World1);
    world_1.Add(backObjects1_World1);
    world_1.Add(backObjects2_World1);
    world_1.Add(backObjects3_World1);
    world_1.Add(backObjects4_World1);
    world_2.Add(grounds_World2);
    world_2.Add(background_World2);
    world_2.Add(backObjects1_World2);
    world_2.Add(backObjects2_World2);
    world_2.Add(backObjects3_World2);
    world_2.Add(backObjects4_World2);
    world_3.Add(grounds_World3);
    world_3.Add(background_World3);
    world_3.Add(backObjects1_World3);
    world_3.Add(backObjects2_World3);
    world_3.Add(backObjects3_World3);
    world_3.Add(backObjects4_World3);
    world_4.Add(grounds_World4);
    world_4.Add(background_World4);
    world_4.Add(backObjects1_World4);
    world_4.Add(backObjects2_World4);
    world_4.Add(backObjects3_World4);
    world_4.Add(backObjects4_World4);
    world_5.Add(grounds_World5);
    world_5.Add(background_World5);
    world_5.Add(backObjects1_World5);
    world_5.Add(backObjects2_World5);
    world_5.Add(backObjects3_World5);
    world_5.Add(backObjects4_World5);

    // Adding worlds in order makes a world's number equal to its worldList index.
    worldList.Add(world_0);
    worldList.Add(world_1);
    worldList.Add(world_2);
    worldList.Add(world_3);
    worldList.Add(world_4);
    worldList.Add(world_5);


    // Five entries per world, background first, with no grounds entry, so this list is one shorter
    // than world_0.
    World0FirstBackObjectPos.Add(World0FirstBackgroundPos);
    World0FirstBackObjectPos.Add(World0FirstBackObject1Pos);
    World0FirstBackObjectPos.Add(World0FirstBackObject2Pos);
    World0FirstBackObjectPos.Add(World0FirstBackObject3Pos);
    World0FirstBackObjectPos.Add(World0FirstBackObject4Pos);

    World1FirstBackObjectPos.Add(World1FirstBackgroundPos);
    World1FirstBackObjectPos.Add(World1FirstBackObject1Pos);
    World1FirstBackObjectPos.Add(World1FirstBackObject2Pos);
    World1FirstBackObjectPos.Add(World1FirstBackObject3Pos);
    World1FirstBackObjectPos.Add(World1FirstBackObject4Pos);

    World2FirstBackObjectPos.Add(World2FirstBackgroundPos);
    World2FirstBackObjectPos.Add(World2FirstBackObject1Pos);
    World2FirstBackObjectPos.Add(World2FirstBackObject2Pos);
    World2FirstBackObjectPos.Add(World2FirstBackObject3Pos);
    World2FirstBackObjectPos.Add(World2FirstBackObject4Pos);

    World3FirstBackObjectPos.Add(World3FirstBackgroundPos);
    World3FirstBackObjectPos.Add(World3FirstBackObject1Pos);
    World3FirstBackObjectPos.Add(World3FirstBackObject2Pos);
    World3FirstBackObjectPos.Add(World3FirstBackObject3Pos);
    World3FirstBackObjectPos.Add(World3FirstBackObject4Pos);

    World4FirstBackObjectPos.Add(World4FirstBackgroundPos);
    World4FirstBackObjectPos.Add(World4FirstBackObject1Pos);
    World4FirstBackObjectPos.Add(World4FirstBackObject2Pos);
    World4FirstBackObjectPos.Add(World4FirstBackObject3Pos);
    World4FirstBackObjectPos.Add(World4FirstBackObject4Pos);

    World5FirstBackObjectPos.Add(World5FirstBackgroundPos);
    World5FirstBackObjectPos.Add(World5FirstBackObject1Pos);
    World5FirstBackObjectPos.Add(World5FirstBackObject2Pos);
    World5FirstBackObjectPos.Add(World5FirstBackObject3Pos);
    World5FirstBackObjectPos.Add(World5FirstBackObject4Pos);

    // Same world order as worldList, so the outer index means the same world in both.
    firstBackObjectPosList.Add(World0FirstBackObjectPos);
    firstBackObjectPosList.Add(World1FirstBackObjectPos);
    firstBackObjectPosList.Add(World2FirstBackObjectPos);
    firstBackObjectPosList.Add(World3FirstBackObjectPos);
    firstBackObjectPosList.Add(World4FirstBackObjectPos);
    firstBackObjectPosList.Add(World5FirstBackObjectPos);


    // Values are read now; later changes to World0BackgroundDistance and its siblings are not seen
    // through backObjectDistanceList.
    World0BackObjectDistance.Add(World0BackgroundDistance);
    World0BackObjectDistance.Add(World0BackObject1Distance);
    World0BackObjectDistance.Add(World0BackObject2Distance);
    World0BackObjectDistance.Add(World0BackObject3Distance);
    World0BackObjectDistance.Add(World0BackObject4Distance);

    World1BackObjectDistance.Add(World1BackgroundDistance);
    World1BackObjectDistance.Add(World1BackObject1Distance);
    World1BackObjectDistance.Add(World1BackObject2Distance);
    World1BackObjectDistance.Add(World1BackObject3Distance);
    World1BackObjectDistance.Add(World1BackObject4Distance);

    World2BackObjectDistance.Add(World2BackgroundDistance);
    World2BackObjectDistance.Add(World2BackObject1Distance);
    World2BackObjectDistance.Add(World2BackObject2Distance);
    World2BackObjectDistance.Add(World2BackObject3Distance);
    World2BackObjectDistance.Add(World2BackObject4Distance);

    World3BackObjectDistance.Add(World3BackgroundDistance);
    World3BackObjectDistance.Add(World3BackObject1Distance);
    World3BackObjectDistance.Add(World3BackObject2Distance);
    World3BackObjectDistance.Add(World3BackObject3Distance);
    World3BackObjectDistance.Add(World3BackObject4Distance);

    World4BackObjectDistance.Add(World4BackgroundDistance);
    World4BackObjectDistance.Add(World4BackObject1Distance);
    World4BackObjectDistance.Add(World4BackObject2Distance);
    World4BackObjectDistance.Add(World4BackObject3Distance);
    World4BackObjectDistance.Add(World4BackObject4Distance);

    World5BackObjectDistance.Add(World5BackgroundDistance);
    World5BackObjectDistance.Add(World5BackObject1Distance);
    World5BackObjectDistance.Add(World5BackObject2Distance);
    World5BackObjectDistance.Add(World5BackObject3Distance);
    World5BackObjectDistance.Add(World5BackObject4Distance);

    // Same outer order again, keeping all three top-level lists aligned by world.
    backObjectDistanceList.Add(World0BackObjectDistance);
    backObjectDistanceList.Add(World1BackObjectDistance);
    backObjectDistanceList.Add(World2BackObjectDistance);
    backObjectDistanceList.Add(World3BackObjectDistance);
    backObjectDistanceList.Add(World4BackObjectDistance);
    // This last Add leaves worldList, firstBackObjectPosList and backObjectDistanceList each
    // holding six entries.
    backObjectDistanceList.Add(World5BackObjectDistance);
  }
}
