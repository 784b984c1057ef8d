/*
 * Drives a pooled player projectile from launch to removal. Spawn resets its state, starts it at
 * half scale and may show a muzzle flash. Update then moves it along its up axis while growing it
 * back to full size. A hit on the enemy ship, an EMP block, reaching y 6, or the end of a
 * black-hole swirl all lead to ShrinkToDespawn. That method disables the collider, shrinks the
 * projectile over 0.3 seconds and returns it to the "Projectiles" pool. While a tween controls the
 * projectile, the swirling and readyToDestroy flags keep Update from moving it.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using PathologicalGames;
using DG.Tweening;

public class Projectile : MonoBehaviour {
    private ObscuredDouble Damage;
    [SerializeField] private ParticleSystem projectileParticle;
    [SerializeField] private GameObject[] MuzzleVFXPrefabs;
    private GameObject MuzzleVFXPrefab;
    [SerializeField] private GameObject DestructionVFXPrefab;
    [SerializeField] private string impactSoundName;
    private float Speed;
    
    private bool isCrit;
    private bool swirling;
    private bool readyToDestroy;

    private Vector3 targetScale;
    private CircleCollider2D selfCollider;

    private bool showMuzzleImpact = true;

    static int currentIndex = -1;

    void Awake() {
        currentIndex = 0;
    }
    
    public void Spawn(double dmg, float speed, bool isCrit) {
        Damage = dmg;
        Speed = speed;
        this.isCrit = isCrit;
        swirling = false;
        // Despawn restores this scale after the shrink to zero, so the next Spawn again reads the
        // full size here.
        targetScale = transform.localScale;
        transform.localScale = targetScale * 0.5f;

        if (selfCollider == null) selfCollider = GetComponent<CircleCollider2D>();
        selfCollider.enabled = true;

        showMuzzleImpact = true;
        // While the auto tapper effect is active, muzzle and destruction effects appear for about
        // one shot in eight, since Random.Range(0, 8) returns 0 to 7.
        if(Singleton<AbilityManager>.Instance.AutoTapperAbility.CurrentAbilityState == AbilityState.Effect) {
            showMuzzleImpact = Random.Range(0, 8) == 0 ? true : false;
        }

        readyToDestroy = false;
        projectileParticle.Play(true);

        currentIndex++;
        if(currentIndex >= MuzzleVFXPrefabs.Length) {
            currentIndex = 0;
        }
        MuzzleVFXPrefab = MuzzleVFXPrefabs[Random.Range(0, MuzzleVFXPrefabs.Length)];

        // The pooled effect is matched to the projectile's full size and returned after its main
        // duration.
        if (MuzzleVFXPrefab && showMuzzleImpact) {
            Transform ps = PoolManager.Pools["Particles"].Spawn(MuzzleVFXPrefab.transform);
            ps.position = transform.position;
            ps.localScale = targetScale;
            PoolManager.Pools["Particles"].Despawn(ps.transform, ps.GetComponent<ParticleSystem>().main.duration);
        }

        // During an active black hole the projectile follows the swirl path instead of flying
        // straight.
        if (Singleton<EnemyShipManager>.Instance.currentAbility.IsActive && Singleton<EnemyShipManager>.Instance.currentAbility.AbilityType == BossAbilityType.BlackHole) {
            SwirlProjectile();
            return;
        }
    }

    void Despawn() {
        projectileParticle.Stop(true);
        // The projectile is only despawned if the pool still counts it as spawned.
        if (PoolManager.Pools["Projectiles"].IsSpawned(transform)) {
            PoolManager.Pools["Projectiles"].Despawn(transform);
        }
        transform.localScale = targetScale;
    }

    void ShrinkToDespawn() {
        if (selfCollider == null) selfCollider = GetComponent<CircleCollider2D>();
        selfCollider.enabled = false;

        if (DestructionVFXPrefab && showMuzzleImpact) {
            Transform ps = PoolManager.Pools["Particles"].Spawn(DestructionVFXPrefab.transform);
            ps.transform.position = transform.position;
            PoolManager.Pools["Particles"].Despawn(ps.transform, ps.GetComponent<ParticleSystem>().main.duration);
        }
        
        readyToDestroy = true;
        transform.DOScale(Vector3.zero, 0.3f).OnComplete(Despawn);
    }

    void Update () {
        if (swirling || readyToDestroy) return;

        transform.position = transform.position + transform.up * Speed * Time.deltaTime;
        // Growth scales with speed: at speed 10 the scale moves up to 4.25 units per second toward
        // targetScale, then holds there.
        transform.localScale = Vector3.MoveTowards(transform.localScale, targetScale, Speed * 0.425f * Time.deltaTime);
        if(transform.position.y >= 6f) {
            ShrinkToDespawn();
        }
    }

    void OnTriggerEnter2D(Collider2D other) {
        if(other.gameObject.layer == LayerMask.NameToLayer("EnemyShip")) {
            // A zero-damage projectile deals nothing and plays no sound, but it still shrinks away
            // on contact.
            if((double)Damage != 0) {
                // Against an active Regenerative ability, MISS is shown and the method returns
                // before ShrinkToDespawn, so the projectile keeps flying.
                if (Singleton<EnemyShipManager>.Instance.currentAbility.IsActive && Singleton<EnemyShipManager>.Instance.currentAbility.AbilityType == BossAbilityType.Regenerative) {
                    Singleton<UIManager>.Instance.SpawnDamageText("MISS", transform.position + Vector3.up * 0.5f);
                    return;
                } else {
                    Singleton<EnemyShipManager>.Instance.TakeDamage(Damage, DamageType.Projectile, transform.position + Vector3.up * 0.5f, isCrit);
                    if (impactSoundName != string.Empty) {
                        Singleton<AudioManager>.Instance.PlaySFX(impactSoundName);
                    }
                }
            }
            ShrinkToDespawn();
        } else if(other.gameObject.layer == LayerMask.NameToLayer("BossAbility")) {
            if(Singleton<EnemyShipManager>.Instance.currentAbility.IsActive && Singleton<EnemyShipManager>.Instance.currentAbility.AbilityType == BossAbilityType.EMP) {
                Singleton<UIManager>.Instance.SpawnDamageText(Language.Get("PROJECTILE_BLOCKED"), transform.position);
                ShrinkToDespawn();
            }
        }
    }

    void SwirlProjectile() {
        swirling = true;
        // The path bends through a point 2 units right of the midpoint, then curls just above and
        // left of the ability before ending on it after 1.5 seconds. SetLookAt keeps the
        // projectile facing along the path.
        Vector3 center = (transform.position + Singleton<EnemyShipManager>.Instance.currentAbility.transform.position) * 0.5f;
        transform.DOPath(new Vector3[] { transform.position, center + Vector3.right * 2f, Singleton<EnemyShipManager>.Instance.currentAbility.transform.position+Vector3.up*0.25f, Singleton<EnemyShipManager>.Instance.currentAbility.transform.position+Vector3.left*0.5f, Singleton<EnemyShipManager>.Instance.currentAbility.transform.position }, 1.5f, PathType.CatmullRom, PathMode.Full3D, 10)
            .SetEase(Ease.OutExpo).SetLookAt(0.05f).OnComplete(ShrinkToDespawn);
    }
}
