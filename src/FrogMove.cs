/*
 * Moves a pooled frog along its up direction each frame and hands it back to the manager's pool
 * after lifeTime seconds.
 */
using UnityEngine;

public class FrogMove : MonoBehaviour
{
    public string poolItemName = "Frog";
    public int poolItemNum = -1;
    public float moveSpeed = 10f; // 점프 한번당 이동거리와 다를것
    public float lifeTime = 3f;
    public float _elapsedTime = 0f;

    void Update()
    {
        transform.position += transform.up * moveSpeed * Time.deltaTime;

        if (GetTimer() > lifeTime)
        {
            // Reset before pushing so a reused frog starts a fresh lifetime.
            SetTimer();
            GameManager.Instance.PushToPool(poolItemNum, gameObject);
        }
    }



    private float GetTimer()
    {
        return _elapsedTime += Time.deltaTime;
    }

    private void SetTimer()
    {
        _elapsedTime = 0;
    }
}
