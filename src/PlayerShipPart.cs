/*
 * Holds a ship part's sprite and optional turret points and exhaust effects; the flags report
 * whether each array is non-empty.
 */
using UnityEngine;

public class PlayerShipPart : MonoBehaviour {
    public SpriteRenderer sprRenderer;
    public bool hasTurrets { get { return shootingPositions.Length>0 ? true : false; } }
    public GameObject[] shootingPositions;
    public bool hasExhausts { get { return exhausts.Length > 0 ? true : false; } }
    public ParticleSystem[] exhausts;
}
