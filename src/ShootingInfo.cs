/*
 * Fires projectiles from a turret's shooting positions using pooled instances, then plays a short
 * recoil on the turret. A projectile spawns at every position, but only one chosen at random
 * carries the damage. ProjectileSpeed set through Init is passed to each projectile.
 */
using PathologicalGames;
using UnityEngine;
using UnityEngine.Serialization;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;

[System.Serializable]
public class ShootingInfo
{
    public GameObject ProjectilePrefab;

    public GameObject[] ShootingPositions;
    
    public Transform turretTransform;

   
    public ObscuredFloat ProjectileSpeed;
    public LayerMask TargetLayer;

    public void Init(float speed)
    {
        ProjectileSpeed = speed;
    }

    public void Shoot(float scale, double damage,  bool isCrit = false)
    {
        Shoot(scale, damage, ProjectilePrefab, isCrit);
    }

    public void Shoot(float scale, double damage, GameObject prefab, bool isCrit = false)
    {
        // Integer Random.Range excludes the top, so the index picks an existing position; with
        // three positions and index 1, positions 0 and 2 spawn with 0 damage.
        int randomIndex = Random.Range(0, ShootingPositions.Length);

        for (int i = 0; i < ShootingPositions.Length; i++)
        {
            // Instances come from the "Projectiles" pool, which must exist.
            Transform projectile = PoolManager.Pools["Projectiles"].Spawn(prefab.transform);
            projectile.position = ShootingPositions[i].transform.position;
            // Turns the projectile's up axis to match the shooting position's up axis.
            projectile.rotation = Quaternion.FromToRotation(projectile.up, ShootingPositions[i].transform.up);
            projectile.localScale = Vector3.one * scale;

            if (i == randomIndex)
            {
                projectile.GetComponent<Projectile>().Spawn(damage, ProjectileSpeed, isCrit);
            }
            else
            {
                projectile.GetComponent<Projectile>().Spawn(0, ProjectileSpeed, isCrit);
            }
        }

        if (turretTransform != null)
        {
            // An idle turret dips to local Y -0.2 and yoyos back over two 0.15 s loops; a turret
            // still tweening is restarted instead, so tweens do not stack.
            if (!DOTween.IsTweening(turretTransform))
            {
                turretTransform.DOLocalMoveY(-0.2f, 0.15f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.InOutBounce);
            }
            else
            {
                turretTransform.DORestart();
            }
        }
    }
}
