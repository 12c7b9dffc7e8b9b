/*
 * Declares an empty component that has no fields, methods or behaviour of its own.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class MapSceneTest : MonoBehaviour
{

}
