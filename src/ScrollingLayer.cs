using UnityEngine;

/// <summary>
/// A sector's background: tiles stacked on top of each other that scroll down the screen while
/// active (up when reverse), a tile leaving one end moving to the other so the layer never runs
/// out. The speed is set outright, or set high and eased back to the default (boosts).
/// </summary>
public class ScrollingLayer : MonoBehaviour
{
    public bool reverse;
    public bool isActive;

    /// <summary>
    /// Tiles in local space, tileHeight apart; their positions wrap over the whole stack.
    /// </summary>
    [SerializeField] private SpriteRenderer[] tiles;
    [SerializeField] private float tileHeight = 19.2f;
    [SerializeField] private float defaultSpeed = 0.5f;

    private float currentSpeed;
    private bool decrementing;
    private Color[] tileColors;

    private void Awake()
    {
        currentSpeed = defaultSpeed;
        tileColors = new Color[tiles.Length];
        for (int i = 0; i < tiles.Length; i++)
        {
            tileColors[i] = tiles[i].color;
        }
    }

    public void SetSpeed(float speed)
    {
        decrementing = false;
        currentSpeed = speed;
    }

    /// <summary>
    /// Jumps to speed, then slows back to the default at BGManager's slow-down rate; with a boost
    /// of 7, a default of 0.5 and a rate of 7 per second the boost lasts about a second.
    /// </summary>
    public void SetDecrementingSpeed(float speed)
    {
        currentSpeed = speed;
        decrementing = true;
    }

    /// <summary>
    /// Back to the default speed, scrolling down.
    /// </summary>
    public void ResetSpeed()
    {
        decrementing = false;
        currentSpeed = defaultSpeed;
        reverse = false;
    }

    /// <summary>
    /// Darkens the tiles that are off the screen now, so those that scroll in under a blackout
    /// arrive dark.
    /// </summary>
    public void BlackOutHiddenBGs()
    {
        for (int i = 0; i < tiles.Length; i++)
        {
            if (!IsOnScreen(tiles[i].transform))
            {
                tiles[i].color = Color.black;
            }
        }
    }

    public void RemoveBlackOut()
    {
        for (int i = 0; i < tiles.Length; i++)
        {
            tiles[i].color = tileColors[i];
        }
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

        float step = currentSpeed * Time.deltaTime * (reverse ? 1f : -1f);
        float span = tileHeight * tiles.Length;

        for (int i = 0; i < tiles.Length; i++)
        {
            Vector3 pos = tiles[i].transform.localPosition;
            pos.y += step;

            if (pos.y <= -span * 0.5f)
            {
                pos.y += span;
            }
            else if (pos.y > span * 0.5f)
            {
                pos.y -= span;
            }

            tiles[i].transform.localPosition = pos;
        }
    }

    /// <summary>
    /// A tile counts as on the screen while any part of it is inside the camera's view.
    /// </summary>
    private bool IsOnScreen(Transform tile)
    {
        Vector3 half = tile.up * tileHeight * 0.5f;
        float top = Camera.main.WorldToViewportPoint(tile.position + half).y;
        float bottom = Camera.main.WorldToViewportPoint(tile.position - half).y;
        return bottom < 1f && top > 0f;
    }
}
