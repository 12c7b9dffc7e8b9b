/*
 * Each WATER_ANIMATE broadcast sets this active object's sprite to a waterImage frame chosen by
 * the sender.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaterAnimation : MonoBehaviour, IListener {
  public List<Sprite> waterImage;
  SpriteRenderer spriteRenderer;
  
  void Start () {
    GameManager.Instance.AddListener(EVENT_TYPE.WATER_ANIMATE, this);
    spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
  }

  public void OnEvent(EVENT_TYPE Event_Type, Component Sender, object Param = null) {
    switch(Event_Type) {
      case EVENT_TYPE.WATER_ANIMATE:
        if(gameObject.activeSelf) {
          // Param must be a boxed int inside waterImage's range, or this line throws.
          spriteRenderer.sprite = waterImage[(int)Param];
        }
        break;
    }
  }
}
