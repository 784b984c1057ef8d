/*
 * Abstract ship base with spawn, despawn and a spawned-state flag.
 */
using UnityEngine;
using DG.Tweening;
using PathologicalGames;

public abstract class BaseShip : MonoBehaviour  {
	
	public bool HasSpawned;

	public abstract void Spawn();

	public abstract void Despawn(bool explode = true);

}
