/*
 * Animates one piece of a multi-part boss flying into place. GetIn resets the part to its
 * remembered local offset and hides it. A delayed DOTween sequence then fades it in and moves it
 * to the parent's origin. When the sequence completes, it spawns a pooled joining spark and shakes
 * the parent. ForceShow skips the animation and sets the final state directly.
 */
using UnityEngine;
using DG.Tweening;

public class MegaBossPart : MonoBehaviour {
    [SerializeField] private SpriteRenderer sprRenderer;
    [SerializeField] private Vector3 sparkPosition;
    [SerializeField] private SparkType sparkType;
    private Sequence tweener;
    [SerializeField] private float _bossScale;
    [SerializeField] private Vector3 _bossPosition;
    public float bossScale {
        get {
            return _bossScale;
        }
    }
    public Vector3 bossPosition {
        get {
            return _bossPosition;
        }
    }
    private Vector3 _defaultPosition;
    public Vector3 defaultPosition {
        get {
            return _defaultPosition;
        }
    }
    public void GetIn(int partIndex, float extraDelay) {
        // A zero default counts as not yet captured, so the first call stores the placed offset
        // and later calls restart from it.
        if (_defaultPosition == Vector3.zero) _defaultPosition = transform.localPosition;
        transform.localPosition = _defaultPosition;
        sprRenderer.color = new Color(255, 255, 255, 0);
        gameObject.SetActive(false);

        // Parts are staggered by index; for example, part 2 with no extra delay starts after 2*0.1
        // + 0.3 = 0.5 seconds.
        float delay = partIndex * 0.1f + 0.3f + extraDelay;

        tweener = DOTween.Sequence();
        tweener.Append(sprRenderer.DOFade(1, 0.5f));
        tweener.Insert(0.3f, transform.DOLocalMove(Vector3.zero, 0.25f).SetEase(Singleton<UIManager>.Instance.upgradePanel.Curve));
        // The object was deactivated above, so it is switched back on 0.05 seconds into the
        // sequence, after the start delay has passed.
        tweener.InsertCallback(0.05f, () => {
            gameObject.SetActive(true);
        });
        tweener.SetDelay(delay);
        tweener.OnComplete(() => {
            Transform spark = PathologicalGames.PoolManager.Pools["Particles"].Spawn(sparkType == SparkType.Up ? Singleton<EnemyShipManager>.Instance.joiningSpark_up : Singleton<EnemyShipManager>.Instance.joiningSpark_down);
            spark.SetParent(transform.parent);
            spark.localPosition = sparkPosition;
            spark.GetComponent<ParticleSystem>().Play(true);
            PathologicalGames.PoolManager.Pools["Particles"].Despawn(spark, spark.GetComponent<ParticleSystem>().main.duration+0.25f);

            //Shake the boss
            transform.parent.DOShakePosition(0.1f, 0.25f);
        });
    }

    public void ForceShow() {
        transform.localPosition = Vector3.zero;
        sprRenderer.color = new Color(255, 255, 255, 1);
        gameObject.SetActive(true);
    }

    public enum SparkType {
        Up, Down
    }
}
