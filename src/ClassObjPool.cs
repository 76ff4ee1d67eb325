/*
 * Pools plain class instances per type. ClassObjPool<T>.Get hands out a recycled or new T stamped
 * with a sequence number and its owning pool, and PooledClassObject.Release runs OnRelease and
 * queues the object back. Each per-type pool registers itself in a shared list, so
 * ClassObjPoolBase.Dispose can empty all of them at once.
 */
using System.Collections.Generic;
public abstract class ClassObjPoolBase {
    protected ClassObjPoolBase() { }
    static List<ClassObjPoolBase> instanceList = new List<ClassObjPoolBase>();
    protected static void AddInstance(ClassObjPoolBase instance) { instanceList.Add(instance);}
    public static void Dispose()
    {
        for (int i = 0; i < instanceList.Count; i++) { instanceList[i].OnDispose(); }
        instanceList.Clear();
    }
    public abstract void Release(PooledClassObject obj);
    protected abstract void OnDispose();
};

public class ClassObjPool<T> : ClassObjPoolBase where T : PooledClassObject, new()
{
    static ClassObjPool<T> instance;
    public static T Get()
    {
        if (instance == null) { 
            instance = new ClassObjPool<T>();
            AddInstance(instance);
        }
        T return_obj;
        if (instance.pool.Count > 0) return_obj = instance.pool.Dequeue();
        else return_obj = new T();
        // reqSeq is incremented before stamping, so the first Get stamps 1; a handed-out object's
        // usingSeq is nonzero, and Release resets it to 0.
        instance.reqSeq++;
        return_obj.usingSeq = instance.reqSeq; return_obj.holder = instance;
        return_obj.OnInit();
        return return_obj;
    }

    protected Queue<T> pool = new Queue<T>(32);
    protected uint reqSeq;

    public override void Release(PooledClassObject obj) { T obj2 = obj as T; obj.usingSeq = 0; pool.Enqueue(obj2); }

    protected override void OnDispose()
    {
        while (pool.Count > 0) pool.Dequeue().Dispose();
        // Only queued objects are disposed. Clearing instance makes the next Get create and
        // register a fresh pool.
        if (instance == this) instance = null;
    }
}

public abstract class PooledClassObject
{
    public ClassObjPoolBase holder;
    public uint usingSeq;
    public abstract void OnRelease();
    public abstract void OnInit();
    public virtual void  Dispose() { }

    public void Release()
    {
        OnRelease();
        holder.Release(this);
    }

    public bool bChkReset = true;
}
