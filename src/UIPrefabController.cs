/*
 * Registers for CLEAR_SCENE in Start; on that event the object is pushed into pool poolItemNum
 * under GameManager's shared pool parent.
 */
using UnityEngine;

// 생성 후 팩토리 패턴으로 저장해 둔 게임 오브젝트들의 타입을 알아내기 위한 컨트롤러

public class UIPrefabController : MonoBehaviour, IListener {
  public int poolItemNum;
  public int indexX;
  public int indexY;
  public bool isOccupiedLand;

	void Start () {
    GameManager.Instance.AddListener(EVENT_TYPE.CLEAR_SCENE, this);
  }

  public void GoBackToPool() {
    // Inactive objects are skipped, so only a shown object is pushed.
    if(gameObject.activeSelf) {
      GameManager.Instance.PushToPool(poolItemNum, gameObject, GameManager.Instance.objectPoolParent);
    }
  }

  public void OnEvent(EVENT_TYPE Event_Type, Component Sender, object Param = null) {
    switch(Event_Type) {
      case EVENT_TYPE.CLEAR_SCENE:
        GoBackToPool();
        break;
    }
  }
}
