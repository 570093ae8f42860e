/*
 * Base behaviour for moving units: Awake finds or adds a Rigidbody, StartAI and StopAI are empty
 * hooks that subclasses override, and EnableRigidbody switches the body between physics and
 * kinematic control.
 */
using UnityEngine;

/// <summary>
/// 单位基类
/// </summary>
public class BaseActor : MonoBehaviour
{
    public float speed = 1f;

    private Rigidbody m_rigidbody;

    /// <summary>
    /// Derived Awake overrides must call base.Awake, as CarActor and PersonActor do, or
    /// EnableRigidbody finds no Rigidbody.
    /// </summary>
    protected virtual void Awake()
    {
        m_rigidbody = GetComponent<Rigidbody>();
        if (m_rigidbody == null)
        {
            m_rigidbody = gameObject.AddComponent<Rigidbody>();
        }
    }

    /// <summary>
    /// 关闭AI
    /// </summary>
    public virtual void StopAI()
    {
    }

    /// <summary>
    /// 开启AI
    /// </summary>
    public virtual void StartAI()
    {
    }

    public virtual void OnCache()
    {
        Debug.LogError("------- OnCache!");
    }

    public virtual void EnableRigidbody(bool value)
    {
        m_rigidbody.useGravity = value;
        m_rigidbody.isKinematic = !value;
    }
}
