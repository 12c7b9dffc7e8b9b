/*
 * On each left mouse press, takes an object from the shared pool by frogNum, places it one unit
 * along this object's up direction, and activates it.
 */
using UnityEngine;


public class Player : MonoBehaviour
{

    public int frogNum = -1;

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Shoot();
        }
    }

    void Shoot()
    {
        GameObject obj = GameManager.Instance.PopFromPool(frogNum, null);
        obj.transform.position = transform.position + transform.up;
        obj.SetActive(true);
    }
}
