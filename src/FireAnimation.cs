/*
 * Swaps this object's sprite to a frame from fireImage whenever the game manager broadcasts
 * FIRE_ANIMATE, using the event parameter as the frame index.
 */
using System.Collections.Generic;
using UnityEngine;

public class FireAnimation : MonoBehaviour, IListener
{
    public List<Sprite> fireImage;

    private SpriteRenderer spriteRenderer;

    void Start()
    {
        GameManager.Instance.AddListener(EVENT_TYPE.FIRE_ANIMATE, this);
        spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
    }

    public void OnEvent(EVENT_TYPE Event_Type, Component Sender, object Param = null)
    {
        switch (Event_Type)
        {
            case EVENT_TYPE.FIRE_ANIMATE:
                if (gameObject.activeSelf)
                {
                    // Param must be a boxed int within fireImage's range; inactive objects skip
                    // the update.
                    spriteRenderer.sprite = fireImage[(int)Param];
                }
                break;
        }
    }
}
