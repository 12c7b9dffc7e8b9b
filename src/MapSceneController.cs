using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// On the first frame, asks the game manager to open the world map.
/// </summary>
public class MapSceneController : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        GameManager.Instance.PostNotification(EVENT_TYPE.GO_WORLD_MAP , this, null);
    }

}
