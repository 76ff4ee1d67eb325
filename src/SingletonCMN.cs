/*
 * Lazily creates one shared instance of T on the first read of self and then calls its Init. T is
 * expected to derive from SingletonCMN<T>, since Init is reached through that cast.
 */
using UnityEngine;

public abstract class SingletonCMN<T> where T : class, new()
{
    public static T self
    {
        get
        {
            if (null == m_instance)
            {
                m_instance = new T();
                if (null != m_instance)
                {
                    ((m_instance) as SingletonCMN<T>).Init();
                }
            }
            return m_instance;
        }
    }

    /// <summary>
    /// Touch this instance.这里使用此方法调用instance，可避免构造为空等问题
    /// </summary>
    public void Touch() { }
    /// <summary>
    /// Init this instance.初始化
    /// </summary>
    protected virtual void Init() { }
    /// <summary>
    /// Replaces the current instance with a fresh one and runs Init again; references taken earlier
    /// keep the old object.
    /// </summary>
    protected virtual void ReSet()
    {
        m_instance = default(T);
        m_instance = new T();
        if (null != m_instance)
        {
            ((m_instance) as SingletonCMN<T>).Init();
        }
    }

    private static T m_instance;
}
