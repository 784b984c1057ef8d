/*
 * Animates one pooled ship piece flying apart and burning away when its ship is destroyed, then
 * returns it to the pool. Blast caches the renderer and effect components, saves the current
 * materials and pose, and starts move and rotate tweens whose lengths are scaled from
 * EnemyShipManager's ShipDelay. It then starts Burn, which switches on the dissolve effect that
 * Update drives toward 1 and later calls Destroy. Destroy restores the saved materials, despawns
 * the piece and resets its pose. ActivatePlasma and EndPlasma toggle a shield effect and use the
 * same saved material array.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using PathologicalGames;

public class ShipPart : MonoBehaviour {

	Material[] shipMaterials;
	/// <summary>
	/// Shared by every part: Destroyed rises by 6 per second, so a full dissolve from 0 to 1 takes
	/// about 0.17 s.
	/// </summary>
	private static float burnSpeed = 6f;
	_2dxFX_DestroyedFX burnComponent;
	_2dxFX_PlasmaShield plasmaComponent;
	SpriteRenderer renderere;
	bool burn;
	bool plasma;

	PartName partName;

	Vector3 defaultPosition;
	Vector3 newPosition;
	Quaternion defaultRotation;

	public void SetPart(PartName partName){
		// Stops tweens left over from this pooled object's previous use before it takes a new part
		// type.
		this.transform.DOKill ();
		this.partName = partName;
	}

	void Update(){
		if (burn) {
			burnComponent.Destroyed = Mathf.MoveTowards(burnComponent.Destroyed,1,burnSpeed * Time.deltaTime);
		}
	}

	public void Blast(){

		if (renderere == null) {
			renderere = GetComponent<SpriteRenderer> ();
		}

		if (burnComponent == null) {
			burnComponent = GetComponent<_2dxFX_DestroyedFX> ();
		}

		if (plasma) {
			EndPlasma ();
		}
			
		shipMaterials = renderere.sharedMaterials;
		defaultPosition = this.transform.position;
		defaultRotation = this.transform.rotation;
		newPosition = this.transform.position;

		// A head rises by 1.2. Wings and turrets move outward from x = 0, so a wing at x = -0.5
		// ends between -1.3 and -2.0.
		if (partName == PartName.Head) {
			newPosition.y += 1.2f;
			newPosition.x += Random.Range (-0.2f, 0.2f);
		} else if (partName == PartName.Wing) {
			// Subtracting a symmetric range moves the wing up or down by at most 0.25.
			newPosition.y -= Random.Range (-0.25f, 0.25f);

			if (this.transform.position.x < 0) {
				newPosition.x -= Random.Range (0.8f, 1.5f);
			} else {
				newPosition.x += Random.Range (0.8f, 1.5f);
			}

		} else if (partName == PartName.Turret) {
			newPosition.y -= Random.Range (0.6f, 1.2f);

			if (this.transform.position.x < 0) {
				newPosition.x -= Random.Range (0.3f, 0.8f);
			} else {
				newPosition.x += Random.Range (0.3f, 0.8f);
			}

		}

		// With ShipDelay 2, the burn starts at 0.5 s and Destroy runs at 0.8 s. This is before the
		// 0.9 s move ends, and Destroy's DOKill cuts both tweens short.
		this.transform.DOMove (newPosition, Singleton<EnemyShipManager>.Instance.ShipDelay * 0.45f).SetEase (Ease.InOutExpo);
		this.transform.DORotate(new Vector3(0,0,Random.Range(-30,30)), Singleton<EnemyShipManager>.Instance.ShipDelay * 0.85f).SetEase(Ease.InOutExpo);

		StartCoroutine (Burn ());
		Burn ();
	}

	IEnumerator Burn(){

		WaitForSeconds wait = new WaitForSeconds (Singleton<EnemyShipManager>.Instance.ShipDelay * 0.25f);
		WaitForSeconds wait2 = new WaitForSeconds (Singleton<EnemyShipManager>.Instance.ShipDelay * 0.15f);

		yield return wait;

		burnComponent.enabled = true;
		// Resetting to 0 makes every burn start from an intact sprite.
		burnComponent.Destroyed = 0.0f;
		burn = true;

		yield return wait2;

		Destroy ();
	}

	public void Destroy(){
		// Burn and Blast may not have run, so the components are looked up lazily here too.
		burn = false;

		if (burnComponent == null) {
			burnComponent = GetComponent<_2dxFX_DestroyedFX> ();
		}

		burnComponent.enabled = false;

		if (renderere == null) {
			renderere = GetComponent<SpriteRenderer> ();
		}

		// This is still null if neither Blast nor ActivatePlasma has run.
		if (shipMaterials != null) {
			renderere.sharedMaterials = shipMaterials;
		}

		this.transform.DOKill ();
		PoolManager.Pools [Singleton<EnemyShipManager>.Instance.EnemyShipObject.currentPartPoolID].Despawn (this.transform);

		// The pose is reset after despawning, so a reused part starts from where it was before the
		// blast.
		this.transform.position = defaultPosition;
		this.transform.rotation = defaultRotation;

	}

	public void ActivatePlasma(){
		// Repeated calls return early, so the saved materials are not replaced while the shield is
		// on.
		if (plasma) {
			return;	
		}

		if (renderere == null) {
			renderere = GetComponent<SpriteRenderer> ();
		}

		if (plasmaComponent == null) {
			plasmaComponent = GetComponent<_2dxFX_PlasmaShield> ();
		}

		// A part without a shield component is left as is, and plasma stays false.
		if (plasmaComponent == null) {
			return;
		}

		shipMaterials = renderere.sharedMaterials;
		plasmaComponent.enabled = true;
		plasma = true;

	}

	public void EndPlasma(){
		if (!plasma) {
			return;
		}

		if (plasmaComponent == null) {
			return;
		}

		plasma = false;
		plasmaComponent.enabled = false;

		renderere.sharedMaterials = shipMaterials;

	}

}
