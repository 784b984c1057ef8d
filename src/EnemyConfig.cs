/*
 * Enemy tuning asset: base health, growth coefficient, boss multipliers, health-to-gold ratio and
 * skeleton data; the initializers only seed new assets, because serialized values replace them.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyConfig : ScriptableObject
{
	public double baseHP;
	public float healthCoefficient = 1.07f;
	public float miniBoss1HPMultiplier = 1.6f;
	public float miniBoss2HPMultiplier = 3.2f;
	public float miniBoss3HPMultiplier = 4.8f;
	public float miniBoss4HPMultiplier = 6.4f;
	public float areaBossHPMultiplier = 8f;
	public float dailyBossHPMultiplier = 2f;
	public float healthToGoldPercent = 0.02f;

	public List<SectorSkeletonBundle> skeletonBundleData;
	public SkeletonData dailyBoss;
	public SkeletonData goldenEnemy;
	public SkeletonData megaBoss;
}
