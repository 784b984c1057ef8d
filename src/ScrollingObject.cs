using UnityEngine;

/// <summary>
/// A background object (planet, wreck, asteroid) drifting down the screen at its own speed while
/// active; once past the bottom it is placed again above the top at a random x.
/// </summary>
public class ScrollingObject : MonoBehaviour
{
    public bool isActive;

    [SerializeField] private float defaultSpeed = 1f;
    [SerializeField] private float minX = -4f;
    [SerializeField] private float maxX = 4f;
    /// <summary>
    /// World y where the object enters (plus up to spawnSpread more) and where it leaves.
    /// </summary>
    [SerializeField] private float spawnY = 12f;
    [SerializeField] private float spawnSpread = 6f;
    [SerializeField] private float despawnY = -12f;

    private float currentSpeed;
    private bool decrementing;

    private void Awake()
    {
        currentSpeed = defaultSpeed;
    }

    /// <summary>
    /// Places the object above the screen, ready to drift in.
    /// </summary>
    public void Reposition()
    {
        transform.position = new Vector3(Random.Range(minX, maxX), spawnY + Random.Range(0f, spawnSpread), transform.position.z);
    }

    /// <summary>
    /// Jumps to speed, then slows back to the default at BGManager's slow-down rate.
    /// </summary>
    public void SetDecrementingSpeed(float speed)
    {
        currentSpeed = speed;
        decrementing = true;
    }

    private void Update()
    {
        if (decrementing)
        {
            currentSpeed = Mathf.MoveTowards(currentSpeed, defaultSpeed, Singleton<BGManager>.Instance.slowDownSpeed * Time.deltaTime);
            if (currentSpeed == defaultSpeed)
            {
                decrementing = false;
            }
        }

        if (!isActive)
            return;

        Vector3 pos = transform.position;
        pos.y -= currentSpeed * Time.deltaTime;
        transform.position = pos;

        if (pos.y < despawnY)
        {
            Reposition();
        }
    }
}
