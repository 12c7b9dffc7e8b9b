/*
 * Implementers receive broadcast events through OnEvent; an omitted Param defaults to null.
 */
using UnityEngine;

public interface IListener {
  void OnEvent(EVENT_TYPE Event_Type, Component Sender, object Param = null);
}
