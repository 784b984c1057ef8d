/*
 * Builds and animates an enemy ship from pooled part prefabs laid out by skeleton data, chosen by
 * the enemy type that EnemyShipManager reports. Spawn drops the ship in from above and picks a
 * skeleton: random, saved, fixed cinematic or from config. It fills the skeleton through
 * SetSkeleton or the forced-index spawners, which all end in SpawnPart; the mega boss instead
 * assembles in the CreateMegaBoss coroutine. Chosen indices go into savedPartIndices and
 * savedBossPartIndices so ReLoadEnemy and SpawnSavedBoss can rebuild the same ship by child
 * position. Despawn either blasts the parts or retreats the ship upward, and tween callbacks
 * report spawn state to the manager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using PathologicalGames;

public class EnemyShip : BaseShip {

	/// <summary>
	/// Started once the drop-in tween finishes and stopped on every despawn.
	/// </summary>
	[SerializeField]
	private SpaceFloat floater;
	public ParticleSystem exhaust;
	[SerializeField]
	private ParticleSystem megaBossEntryEffect;
	[SerializeField]
	private ParticleSystem megaBossAssemblyEffect;
	[SerializeField]
	private ParticleSystem scanEffect;
	/// <summary>
	/// Passed to each mega boss part's GetIn, and also used as the wait between the scan effect and
	/// the assembly effect.
	/// </summary>
	[SerializeField]
	private float scanDuration = 3f;

	/// <summary>
	/// Spawn places the ship here and tweens only its y down to targetPosition's y. A retreating
	/// despawn tweens back up to this height, and onDeSpawnComplete snaps the ship here.
	/// </summary>
	private Vector3 startPosition = new Vector3 (0f, 7f, 0f);
	private Vector3 targetPosition = new Vector3 (0f, 2.75f, 0f);
	private Vector3 defaultPos;
	private Vector3 defaultScale;

	/// <summary>
	/// Set by SetSector, or picked at random from sectorSkeletons when the manager spawns mixed
	/// ships.
	/// </summary>
	private SectorSkeletons currentSectorSkeleton;
	/// <summary>
	/// Filled by InitSkeletons and indexed by savedSkeletonIndex and savedBossSkeletonIndex, so it
	/// must be set before any mixed spawn.
	/// </summary>
	private SectorSkeletons[] sectorSkeletons;
	// Skeleton used for current ship
	private SkeletonData currentSkeleton;
	// Parts currently used
	private List<ShipPart> currentParts;
	// To be used to track parts
	[HideInInspector]
	public List<int> savedBossPartIndices;
	// For cinematic bosses only
	[SerializeField]
	private List<int> cinematicBossIndices;
	[SerializeField]
	private List<int> cinematicBossIndices_2Heads;
	/// <summary>
	/// Prefab index chosen for each skeleton child of the ship now shown, in child order;
	/// ReLoadEnemy reads it back by child position.
	/// </summary>
	private List<int> savedPartIndices = new List<int> ();
	/// <summary>
	/// Last prefab index used for each part kind, or -1 when none has been used yet; SpawnPart
	/// rerolls against it when duplicates are off.
	/// </summary>
	private int lastWingIndex = -1;
	private int lastHeadIndex = -1;
	private int lastTurretIndex = -1;
	// To be used to determine skeleton
	[HideInInspector]
	public int savedBossSkeletonIndex;
	/// <summary>
	/// Index into sectorSkeletons of the mixed skeleton in use; SetSkeleton copies it to
	/// savedBossSkeletonIndex for boss types.
	/// </summary>
	private int savedSkeletonIndex;
	/// <summary>
	/// Set when a mega boss retreats instead of being destroyed, so the next CreateMegaBoss shows
	/// its parts at once and skips the scan sequence.
	/// </summary>
	private bool isMegaBossWaiting;

	/// <summary>
	/// Captured in Awake and restored on each non-mega-boss spawn, because the mega boss moves the
	/// offset.
	/// </summary>
	private Vector2 defaultColliderOffset;
	private CircleCollider2D _shipCollider;
	public CircleCollider2D shipCollider {
		get {
			return _shipCollider;
		}
		set {
			_shipCollider = value;
		}
	}

	/// <summary>
	/// Normal and mini boss ships draw from the skeleton's mixed pool when the manager spawns mixed
	/// ships; every other case uses the plain pool.
	/// </summary>
	public string currentPartPoolID{
		get{
			if(Singleton<EnemyShipManager>.Instance.CurrentEnemyType == EnemyType.Normal || Singleton<EnemyShipManager>.Instance.CurrentEnemyType == EnemyType.MiniBoss){
				return Singleton<EnemyShipManager>.Instance.SpawnMixed ? currentSkeleton.mixedPoolName : currentSkeleton.poolName;
			}else{
				return currentSkeleton.poolName;
			}
		}
	}

	/// <summary>
	/// Creates the part lists and caches the collider and its offset before any Spawn, since every
	/// spawn path uses currentParts.
	/// </summary>
	void Awake ()
	{
		defaultPos = transform.position;
		_shipCollider = GetComponent<CircleCollider2D>();
		defaultColliderOffset = _shipCollider.offset;

		currentParts = new List<ShipPart> ();
		savedBossPartIndices = new List<int> ();
	}

	public override void Spawn ()
	{
		// Resets the manager's position before the ship is placed at its start height.
		Singleton<EnemyShipManager>.Instance.transform.position = Vector3.zero;
		transform.position = startPosition;

		// The 0.25 s drop ends in onSpawnComplete, which marks the ship spawned and enables its
		// collider.
		transform.DOMoveY (targetPosition.y, 0.25f).OnComplete (onSpawnComplete);

		if (Singleton<EnemyShipManager>.Instance.CurrentEnemyType == EnemyType.MiniBoss) {

			// Show Boss Banner
			Singleton<UIManager>.Instance.ShowBossBanner(false);

			// Play BGM
			Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_MINIBOSS);
			Singleton<AudioManager>.Instance.PlayPlaylist("BGM");
			
			if (Singleton<EnemyShipManager>.Instance.SpawnMixed) {
				// Random.Range with int bounds excludes the upper bound, so any index from 0 to
				// Length - 1 can come up; the index is kept for ReLoadEnemy.
				savedSkeletonIndex = UnityEngine.Random.Range (0, sectorSkeletons.Length);
				currentSectorSkeleton = sectorSkeletons [savedSkeletonIndex];
			}

			// A saved boss is rebuilt only when saved indices exist, the level is a boss level and
			// the player is not avoiding the boss. Level 20 uses the fixed cinematic layout, and
			// every other case gets a fresh random mini boss.
			if(savedBossPartIndices.Count > 0 && Singleton<EnemyShipManager>.Instance.LevelData.IsBoss() && !Singleton<EnemyShipManager>.Instance.AvoidingBoss)
				SpawnSavedBoss();
			else if((int)Singleton<EnemyShipManager>.Instance.LevelData.CurrentLevel == 20){
				SpawnCinematicBoss();
			}else
				SetSkeleton (currentSectorSkeleton.miniBossSkeleton);

			// Runs after the skeleton is built, so it replaces the skeleton scale that SetSkeleton
			// set. Sector levels start at 1, hence the - 1. With a boss multiplier of 1.5 and a
			// sector multiplier of 1.2, the ship is scaled to 1.8 on each axis.
			this.transform.localScale = Vector3.one *
				Singleton<GameManager>.Instance.Config.GameConstants.BossScaleMultiplier [Singleton<EnemyShipManager>.Instance.LevelData.BossScaleIndex] *
				Singleton<GameManager>.Instance.Config.GameConstants.SectorScaleMultiplier [Singleton<EnemyShipManager>.Instance.LevelData.SectorLevel - 1];
		} 
		else if (Singleton<EnemyShipManager>.Instance.CurrentEnemyType == EnemyType.MegaBoss) {

			Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_MEGABOSS);

			// Assembly runs as a coroutine while the entry effect plays and the drop-in tween
			// moves the ship.
			StartCoroutine (CreateMegaBoss ());
			
			megaBossEntryEffect.gameObject.SetActive(true);
			megaBossEntryEffect.Play(true);

		}
		else if (Singleton<EnemyShipManager>.Instance.CurrentEnemyType == EnemyType.Normal) {
			
			if (Singleton<EnemyShipManager>.Instance.SpawnMixed) {
				savedSkeletonIndex = UnityEngine.Random.Range (0, sectorSkeletons.Length);
				currentSectorSkeleton = sectorSkeletons [savedSkeletonIndex];
			}
			
			// Normal ships get a freshly randomized layout from the sector's normal skeleton.
			SetSkeleton (currentSectorSkeleton.normalSkeleton);

			Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_ENEMY);
			Singleton<AudioManager>.Instance.PlayPlaylist("BGM");
			
		}else if(Singleton<EnemyShipManager>.Instance.CurrentEnemyType == EnemyType.DailyBoss){
			Singleton<UIManager>.Instance.topPanel.ShowBossTimer(false);
			
			// Daily boss and golden enemy take fixed skeletons from the manager config instead of
			// sector skeletons.
			SetSkeleton(Singleton<EnemyShipManager>.Instance.config.dailyBoss);

			Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_DAILYBOSS);
			Singleton<AudioManager>.Instance.PlayPlaylist("BGM");
		}else if(Singleton<EnemyShipManager>.Instance.CurrentEnemyType == EnemyType.GoldenEnemy){
			SetSkeleton(Singleton<EnemyShipManager>.Instance.config.goldenEnemy);

			Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_ENEMY);
			Singleton<AudioManager>.Instance.PlayPlaylist("BGM");
		}


	}

	/// <summary>
	/// With destroy true, the parts blast in place. With false, the ship retreats upward and its
	/// parts are despawned when that tween ends.
	/// </summary>
	public override void Despawn (bool destroy = true)
	{
		Singleton<UIManager>.Instance.topPanel.BossButton.interactable = false;
		HasSpawned = false;
		_shipCollider.enabled = false;

		floater.StopFloat ();

		// Boss part indices are dropped unless the player is avoiding the boss; in that case they
		// stay, so SpawnSavedBoss can rebuild the same boss later.
		if (Singleton<EnemyShipManager>.Instance.CurrentEnemyType == EnemyType.MiniBoss || Singleton<EnemyShipManager>.Instance.CurrentEnemyType == EnemyType.MegaBoss) {
			if(!Singleton<EnemyShipManager>.Instance.AvoidingBoss)
				savedBossPartIndices.Clear ();
		}
		
		if (destroy) {
			// Normal and golden enemies blast at once, while bosses shake and wait 0.8 s first.
			StartCoroutine(ShowExplosionEffect(Singleton<EnemyShipManager>.Instance.CurrentEnemyType == EnemyType.Normal || Singleton<EnemyShipManager>.Instance.CurrentEnemyType == EnemyType.GoldenEnemy ? 0f : 0.8f));
			// A destroyed mega boss plays its full scan and assembly the next time it spawns.
			if(Singleton<EnemyShipManager>.Instance.CurrentEnemyType == EnemyType.MegaBoss)
				isMegaBossWaiting = false;
		}
		else{
			transform.DOMoveY(startPosition.y, 0.15f).OnComplete(onDeSpawnComplete);
			if(Singleton<EnemyShipManager>.Instance.CurrentEnemyType == EnemyType.MegaBoss)
				isMegaBossWaiting = true;
		}

		if(Singleton<EnemyShipManager>.Instance.CurrentEnemyType == EnemyType.MegaBoss)
			Singleton<AudioManager>.Instance.StopClip(AudioConstants.SFX_MEGABOSS);

	}

	/// <summary>
	/// The 0.7 s shake ends before the 0.8 s wait does. Parts already inactive are skipped.
	/// </summary>
	IEnumerator ShowExplosionEffect(float waitDuration = 0f)
	{
		if(waitDuration > 0)
			transform.DOShakePosition(0.7f, 0.1f, 30, 90f, false, false);

		yield return new WaitForSeconds(waitDuration);

		for (int i = 0; i < currentParts.Count; i++) {
			if(currentParts[i].gameObject.activeInHierarchy)
				currentParts[i].Blast ();
		}
	}

	void onSpawnComplete(){
		HasSpawned = true;
		_shipCollider.enabled = true;
		// The mega boss uses a raised collider offset of (0, 3.5); other types get the Awake
		// offset back.
		if(Singleton<EnemyShipManager>.Instance.CurrentEnemyType == EnemyType.MegaBoss)
			_shipCollider.offset = new Vector2(0, 3.5f);
		else
			_shipCollider.offset = defaultColliderOffset;

		floater.StartFloat ();

		// The manager is told only after the drop-in ends, when the ship has become hittable.
		Singleton<EnemyShipManager>.Instance.SpawnStateChanged (true);
	}

	/// <summary>
	/// Snaps to the start height and despawns active parts. It then kills the remaining tweens on
	/// the transform without completing them, and tells the manager the ship is gone.
	/// </summary>
	void onDeSpawnComplete(){
		transform.position = startPosition;

		for (int i = 0; i < currentParts.Count; i++) {
			if(currentParts[i].gameObject.activeInHierarchy)
				currentParts[i].Destroy();
		}

		transform.DOKill(false);
		
		Singleton<EnemyShipManager>.Instance.SpawnStateChanged(false);
	}

	public void InitSkeletons(SectorSkeletons[] sectorSkeletons){
		this.sectorSkeletons = sectorSkeletons;
	}

	public void SetSector(int sector){
		// Only changes the background; sectors start at 1, so sector 1 selects background 0.
		Singleton<BGManager>.Instance.SetBG (sector - 1);
	}

	public void SetSector(SectorSkeletons sectorSkeleton){
		// This skeleton feeds Normal spawns and non-mixed mini boss spawns.
		currentSectorSkeleton = sectorSkeleton;

		Singleton<BGManager>.Instance.SetBG (sectorSkeleton.SectorID - 1);
	}

	/// <summary>
	/// Resets the last indices so the first part of each kind rolls freely, then spawns one part
	/// group per skeleton child and records each chosen index. Clearing currentParts drops
	/// references only and despawns nothing. savedPartIndices is cleared here, but
	/// savedBossPartIndices is only appended to and relies on Despawn to clear it.
	/// </summary>
	void SetSkeleton(SkeletonData skeletonData){
		currentParts.Clear ();
		savedPartIndices.Clear ();
		
		lastWingIndex = -1;
		lastHeadIndex = -1;
		lastTurretIndex = -1;
		
		currentSkeleton = skeletonData;
		
		if (Singleton<EnemyShipManager>.Instance.CurrentEnemyType == EnemyType.MiniBoss || Singleton<EnemyShipManager>.Instance.CurrentEnemyType == EnemyType.MegaBoss) {
			savedBossSkeletonIndex = savedSkeletonIndex;
		}

		SkeletonPartHolder part;
		// Indices are appended in child order, and ReLoadEnemy and SpawnSavedBoss read them back
		// by child position. The two stay lined up only while every child is a head, wing or
		// turret.
		for (int i = 0; i < currentSkeleton.skeleton.transform.childCount; i++) {
			part = currentSkeleton.skeleton.transform.GetChild (i).GetComponent<SkeletonPartHolder> ();

			switch (part.partName) {
				case PartName.Head:
					lastHeadIndex = SpawnPart (currentSkeleton.heads, part);
				if (Singleton<EnemyShipManager>.Instance.CurrentEnemyType == EnemyType.MiniBoss || Singleton<EnemyShipManager>.Instance.CurrentEnemyType == EnemyType.MegaBoss) {
					savedBossPartIndices.Add (lastHeadIndex);
				}
				savedPartIndices.Add (lastHeadIndex);
				break;
			case PartName.Wing:
				lastWingIndex = SpawnPart (currentSkeleton.wings, part);
					
				if (Singleton<EnemyShipManager>.Instance.CurrentEnemyType == EnemyType.MiniBoss || Singleton<EnemyShipManager>.Instance.CurrentEnemyType == EnemyType.MegaBoss) {
					savedBossPartIndices.Add (lastWingIndex);
				}
				savedPartIndices.Add (lastWingIndex);
				break;
			case PartName.Turret:
				lastTurretIndex = SpawnPart (currentSkeleton.turrets, part);
									
				if (Singleton<EnemyShipManager>.Instance.CurrentEnemyType == EnemyType.MiniBoss || Singleton<EnemyShipManager>.Instance.CurrentEnemyType == EnemyType.MegaBoss) {
					savedBossPartIndices.Add (lastTurretIndex);
				}
				savedPartIndices.Add (lastTurretIndex);
				break;
			}
		}

		// For mini bosses, Spawn replaces this scale afterwards.
		transform.localScale = currentSkeleton.skeleton.transform.localScale;
	}

	/// <summary>
	/// Pauses with this component as owner and releases it with StopPausing at the end, so the pair
	/// must stay matched on every path through the coroutine.
	/// </summary>
	IEnumerator CreateMegaBoss(){
		
		currentParts.Clear ();
		
		// Stop asteroid spawning
		Singleton<GameManager>.Instance.RequestPause (this);
		
		lastWingIndex = -1;
		lastHeadIndex = -1;
		lastTurretIndex = -1;
		
		currentSkeleton = Singleton<EnemyShipManager>.Instance.config.megaBoss;
		
		SkeletonPartHolder part;
		// The mega boss uses only the first skeleton child and the first head prefab, and records
		// index 0 in savedBossPartIndices.
		part = currentSkeleton.skeleton.transform.GetChild (0).GetComponent<SkeletonPartHolder> ();
		
		lastHeadIndex = 0;

		Transform newPart = PoolManager.Pools [currentPartPoolID].Spawn (currentSkeleton.heads[0].transform);
		newPart.localPosition = part.transform.localPosition;
		newPart.localScale = part.transform.localScale;
		newPart.rotation = part.transform.rotation;
		newPart.GetComponent<MegaBossParentPart>().HideFlowMap();
		
		currentParts.Add (newPart.GetComponent<ShipPart> ());
		currentParts [currentParts.Count - 1].SetPart (part.partName);
		
		MegaBossPart mBossPart = null;
		float lastPartIndex = 0;
		// The first ActivatedTransformations children are shown and animated in one by one, unless
		// a retreated boss is returning. The rest are hidden, except children at or past the
		// player ship's parts length minus one, which are activated. With 3 activated
		// transformations, children 0 to 2 show and lastPartIndex ends at 2.
		for (int j = 0; j < newPart.childCount; j++) {
			if(j < (int)Singleton<GameManager>.Instance.PlayerShipObject.ModuleHandlerObject.ActivatedTransformations)
			{
				mBossPart = newPart.transform.GetChild(j).GetComponent<MegaBossPart>();
				if(isMegaBossWaiting){
					mBossPart.ForceShow();
				}else{
					mBossPart.GetIn(j, scanDuration);
				}
				lastPartIndex = j;
			}else{
				if(j >= Singleton<GameManager>.Instance.PlayerShipObject.parts.Length -1)
					newPart.transform.GetChild(j).gameObject.SetActive(true);
				else
					newPart.transform.GetChild(j).gameObject.SetActive(false);
			}
		}
		
		savedBossPartIndices.Add(lastHeadIndex);
		
		// mBossPart ends as the last shown child, and its bossPosition and bossScale place and
		// size the whole boss.
		if(isMegaBossWaiting && mBossPart != null){
			newPart.localPosition = mBossPart.bossPosition;
		}

		// With no shown part, or on return after a retreat, only a 0.25 s wait follows, the length
		// of the drop-in.
		if(mBossPart == null || isMegaBossWaiting){
			transform.localScale = mBossPart == null ? currentSkeleton.skeleton.transform.localScale : Vector3.one * mBossPart.bossScale;
			
			WaitForSeconds waitForMoveIn = new WaitForSeconds(0.25f);
			
			yield return waitForMoveIn;
		}else{
			transform.localScale = Vector3.one * mBossPart.bossScale;
			newPart.localPosition = mBossPart.bossPosition;

			WaitForSeconds waitForScan = new WaitForSeconds(0.3f);
			yield return waitForScan;

			Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_MEGABOSS_SCAN);

			scanEffect.gameObject.SetActive(true);
			scanEffect.Play(true);

			Singleton<UIManager>.Instance.topPanel.SetBossButton(false);

			WaitForSeconds waitForScanEnd = new WaitForSeconds(scanDuration);
			yield return waitForScanEnd;

			megaBossAssemblyEffect.gameObject.SetActive(true);
			megaBossAssemblyEffect.Play(true);
		
			// Grows with the number of shown parts: with lastPartIndex 3, the wait is 0.1 × 4 +
			// 0.5 = 0.9 s.
			WaitForSeconds wait = new WaitForSeconds(0.1f * (lastPartIndex + 1) + 0.5f);
		
			yield return wait;
		}

		// Both paths reach this point, which restores the flow map, hides the three effects, ends
		// the pause and re-enables the boss button.
		newPart.GetComponent<MegaBossParentPart>().ShowFlowMap();

		// Show Boss Banner
		Singleton<UIManager>.Instance.ShowBossBanner(true);

		megaBossAssemblyEffect.Stop(true);
		megaBossAssemblyEffect.gameObject.SetActive(false);

		megaBossEntryEffect.Stop(true);
		megaBossEntryEffect.gameObject.SetActive(false);

		scanEffect.Stop(true);
		scanEffect.gameObject.SetActive(false);

		Singleton<GameManager>.Instance.StopPausing (this);

		Singleton<UIManager>.Instance.topPanel.SetBossButton(true);
	}

	/// <summary>
	/// Returns the prefab index used so callers can store it. A forced index at or past the array
	/// length falls back to 0, so 4 with three prefabs spawns prefab 0. A random index is rerolled
	/// only against the last index of the same kind, so heads 1, 2, 1 are allowed. The reroll loops
	/// until a different index comes up, so it needs at least two prefabs of that kind once a
	/// previous index is set.
	/// </summary>
	int SpawnPart(GameObject[] partPrefabs, SkeletonPartHolder part, int forcedIndex = -1){

		int index;
			
		if(forcedIndex!= -1){
			// forced index/id if needed
			index = forcedIndex;
			if(index >= partPrefabs.Length)
				index = 0;
		}else{
			// get random part
			index = UnityEngine.Random.Range (0, partPrefabs.Length);

			// reroll part to avoid duplicates
			if(!currentSkeleton.skeleton.GetComponent<Skeleton>().allowDuplicates){
				if(part.partName == PartName.Wing && lastWingIndex != -1){
					// Reroll until a new part pops-up
					while(index == lastWingIndex){
						index = UnityEngine.Random.Range (0, partPrefabs.Length);
					}
				}else if(part.partName == PartName.Head && lastHeadIndex != -1){
					// Reroll until a new part pops-up
					while(index == lastHeadIndex){
						index = UnityEngine.Random.Range (0, partPrefabs.Length);
					}
				}else if(part.partName == PartName.Turret && lastTurretIndex != -1){
					// Reroll until a new part pops-up
					while(index == lastTurretIndex){
						index = UnityEngine.Random.Range (0, partPrefabs.Length);
					}
				}
			}
		}

		// A holder with children places the same prefab once per child, copying each child's local
		// position, local scale and world rotation. A holder with no children places one copy at
		// its own transform.
		if(part.transform.childCount > 0){

			for(int i = 0; i < part.transform.childCount; i++){
				Transform newPart = PoolManager.Pools [currentPartPoolID].Spawn (partPrefabs[index].transform);
				newPart.localPosition = part.transform.GetChild (i).localPosition;
				newPart.localScale = part.transform.GetChild (i).localScale;
				newPart.rotation = part.transform.GetChild (i).rotation;

				currentParts.Add (newPart.GetComponent<ShipPart>());

				currentParts [currentParts.Count - 1].SetPart (part.partName);
			}

		}else{
			Transform newPart = PoolManager.Pools [currentPartPoolID].Spawn (partPrefabs[index].transform);
			newPart.localPosition = part.transform.localPosition;
			newPart.localScale = part.transform.localScale;
			newPart.rotation = part.transform.rotation;

			currentParts.Add (newPart.GetComponent<ShipPart>());

			currentParts [currentParts.Count - 1].SetPart (part.partName);
		}

		return index;
	}

	/// <summary>
	/// Rebuilds the last mini boss from savedBossPartIndices by child position without going
	/// through SetSkeleton, so those indices are not appended again. No skeleton scale is applied
	/// here; Spawn sets the boss scale afterwards.
	/// </summary>
	public void SpawnSavedBoss () {
		// Get skeleton reference
		if (Singleton<EnemyShipManager>.Instance.SpawnMixed)
			currentSectorSkeleton = sectorSkeletons [savedBossSkeletonIndex];
		
		int childCount = currentSectorSkeleton.miniBossSkeleton.skeleton.transform.childCount;
		
		currentSkeleton = currentSectorSkeleton.miniBossSkeleton;
		// The previous ship's parts, skeleton and indices give way to the saved boss's, for
		// ReLoadEnemy.
		currentParts.Clear ();
		savedSkeletonIndex = savedBossSkeletonIndex;
		savedPartIndices.Clear ();
		savedPartIndices.AddRange (savedBossPartIndices);
		
		for (int i = 0; i < childCount; i++) {
			SkeletonPartHolder part = currentSectorSkeleton.miniBossSkeleton.skeleton.transform.GetChild (i).GetComponent<SkeletonPartHolder> ();
			switch (part.partName) {
			case PartName.Head:
				lastHeadIndex = SpawnPart (currentSectorSkeleton.miniBossSkeleton.heads, part, savedBossPartIndices [i]);
				break;
			case PartName.Wing:
				lastWingIndex = SpawnPart (currentSectorSkeleton.miniBossSkeleton.wings, part, savedBossPartIndices [i]);
				break;
			case PartName.Turret:
				lastTurretIndex = SpawnPart (currentSectorSkeleton.miniBossSkeleton.turrets, part, savedBossPartIndices [i]);
				break;
			}
		}
	}
	/// <summary>
	/// Builds the mini boss from the serialized cinematic index lists instead of random picks. It
	/// records them in savedPartIndices but not in savedBossPartIndices.
	/// </summary>
	public void SpawnCinematicBoss () {
		int childCount = currentSectorSkeleton.miniBossSkeleton.skeleton.transform.childCount;
		
		currentSkeleton = currentSectorSkeleton.miniBossSkeleton;
		// The previous ship's parts and indices give way to the fixed layout, for ReLoadEnemy.
		currentParts.Clear ();
		savedPartIndices.Clear ();
		// A five-child mini boss skeleton takes the two-head list, and each list needs an entry
		// for every child position.
		savedPartIndices.AddRange (childCount == 5 ? cinematicBossIndices_2Heads : cinematicBossIndices);

		for (int i = 0; i < childCount; i++) {
			SkeletonPartHolder part = currentSectorSkeleton.miniBossSkeleton.skeleton.transform.GetChild (i).GetComponent<SkeletonPartHolder> ();
			
			switch (part.partName) {
			case PartName.Head:
				lastHeadIndex = SpawnPart (currentSectorSkeleton.miniBossSkeleton.heads, part, childCount == 5 ? cinematicBossIndices_2Heads[i] : cinematicBossIndices[i]);
				break;
			case PartName.Wing:
				lastWingIndex = SpawnPart (currentSectorSkeleton.miniBossSkeleton.wings, part, childCount == 5 ? cinematicBossIndices_2Heads[i] : cinematicBossIndices[i]);
				break;
			case PartName.Turret:
				lastTurretIndex = SpawnPart (currentSectorSkeleton.miniBossSkeleton.turrets, part, childCount == 5 ? cinematicBossIndices_2Heads[i] : cinematicBossIndices[i]);
				break;
			}
		}
	}

	/// <summary>
	/// Re-Load Level 1 Enemy part
	/// </summary>
	public void ReLoadEnemy () {
		// Daily bosses, golden enemies and mega bosses are never rebuilt here.
		if (Singleton<EnemyShipManager>.Instance.CurrentEnemyType == EnemyType.DailyBoss || Singleton<EnemyShipManager>.Instance.CurrentEnemyType == EnemyType.GoldenEnemy || Singleton<EnemyShipManager>.Instance.CurrentEnemyType == EnemyType.MegaBoss)
			return;

		// Despawns the active parts and empties the list before rebuilding.
		ClearAllParts (true);

		// Restores the mixed skeleton by savedSkeletonIndex, so the rebuilt ship matches the
		// spawned one even if currentSectorSkeleton has since changed.
		if (Singleton<EnemyShipManager>.Instance.SpawnMixed)
			currentSectorSkeleton = sectorSkeletons [savedSkeletonIndex];

		currentSkeleton = Singleton<EnemyShipManager>.Instance.CurrentEnemyType == EnemyType.MiniBoss ? currentSectorSkeleton.miniBossSkeleton : currentSectorSkeleton.normalSkeleton;

		int childCount = currentSkeleton.skeleton.transform.childCount;

		// Each child gets the prefab stored at its position, so the ship comes back with the same
		// layout.
		for (int i = 0; i < childCount; i++) {
			SkeletonPartHolder part = currentSkeleton.skeleton.transform.GetChild (i).GetComponent<SkeletonPartHolder> ();
			switch (part.partName) {
			case PartName.Head:
				SpawnPart (currentSkeleton.heads, part,savedPartIndices[i]);
				break;
			case PartName.Wing:
				SpawnPart (currentSkeleton.wings, part,savedPartIndices[i]);
				break;
			case PartName.Turret:
				SpawnPart (currentSkeleton.turrets, part,savedPartIndices[i]);
				break;
			}
		}
	}

	/// <summary>
	/// With clearList false, the references stay in currentParts after their parts are despawned.
	/// </summary>
	public void ClearAllParts(bool clearList = false){

		for (int i = 0; i < currentParts.Count; i++) {
			if(currentParts[i] != null && currentParts[i].gameObject.activeInHierarchy)
				currentParts[i].Destroy();
		}


		if(clearList)
			currentParts.Clear();
	}

	public void StartPlasmaMode(){

		// Only parts still active in the hierarchy switch plasma mode.
		for (int i = 0; i < currentParts.Count; i++) {
			if(currentParts[i].gameObject.activeInHierarchy)
				currentParts[i].ActivatePlasma();
		}
	}
	
	public void StopPlasmaMode(){

		for (int i = 0; i < currentParts.Count; i++) {
			if(currentParts[i].gameObject.activeInHierarchy)
				currentParts[i].EndPlasma();
		}
	}

	public void FireExhaust(){
		exhaust.gameObject.SetActive(true);
		exhaust.Play(true);
		Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_BOSS_THRUSTERS);
	}

	public void HideExhaust(){
		exhaust.Stop(true);
		exhaust.gameObject.SetActive(false);
	}

}
