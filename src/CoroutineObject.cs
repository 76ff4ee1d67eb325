using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Routines advanced by hand: the owner must call Update once per frame with the elapsed time. A
/// yielded float is a delay in the same units as delta. A yielded null or any other value resumes
/// on the next Update.
/// </summary>
public class CoroutineObject {

    List<(float delay_time, IEnumerator enumerator, string name, bool skipable)> enumerators = new List<(float, IEnumerator, string, bool)>();


    public bool HasCoroutine()
    {
        return enumerators.Count > 0;
    }

    public void StartCoroutine(IEnumerator enumerator, string name = null, bool skipable = false)
    {
        // The first step runs at once. A routine that finishes on that step is never stored.
        if (enumerator.MoveNext())
        {
            if (enumerator.Current is float)
            {
                enumerators.Add(((float)enumerator.Current, enumerator, name, skipable));
            }
            else
                enumerators.Add((0, enumerator, name, skipable));
        }
    }
    public void StopCoroutine(string name, bool all = false)
    {
        for (int i = 0; i < enumerators.Count; i++)
        {
            if (enumerators[i].name == name)
            {
                enumerators.RemoveAt(i);
                // Step back so the entry that shifted into slot i is still checked when all is
                // true.
                i--;
                if (!all)
                    return;
            }
        }
    }
    public void StopAllCoroutines()
    {
        enumerators.Clear();
    }

    public virtual void Update(float delta) {
        bool doskip = ShoudlDoSkip();
        for (int i = 0; i < enumerators.Count; i++)
        {
            var enum_data = enumerators[i];
            var time = enum_data.delay_time;
            if (enum_data.skipable && doskip)
            {
                // A click forces this routine to resume in this Update, whatever delay is left.
                time = -1;
            }
            else
            {
                time -= delta;
            }
            if (time < 0)
            {
                IEnumerator enumerator = enum_data.enumerator;
                // A yielded IEnumerator is not advanced here. The stack walk below advances its
                // innermost routine instead.
                if (enumerator.Current == null || enumerator.Current is float)
                {
                    if (!enumerator.MoveNext())
                    {
                        enumerators.RemoveAt(i);
                        i--;
                        continue;
                    }
                }

                if (enumerator.Current is float)
                {
                    time = (float)enumerator.Current;
                }
                else if(enumerator.Current is IEnumerator){
                    Stack<IEnumerator> stack = new Stack<IEnumerator>();
                    // Follow the chain of yielded routines down to the innermost one. Only this
                    // local variable changes; the stored entry keeps the outer routine.
                    for (; enumerator.Current != null && enumerator.Current is IEnumerator; enumerator = (enumerator.Current as IEnumerator))
                    {
                        stack.Push(enumerator);
                    }
                    stack.Push(enumerator);
                    // An inner routine that ends is popped and its parent resumes in the same
                    // Update. With the sample Proc, Sub2 ending resumes Sub1, which then ends and
                    // resumes Proc up to its 5f wait.
                    while(stack.Count > 0 && !stack.Peek().MoveNext())
                    {
                        stack.Pop();
                    }
                    // top (over ) is our executed enumerator
                    if (stack.Count> 0)
                    {
                        var executed = stack.Peek();
                        // Any non-float yield from a nested routine leaves time below zero, so it
                        // resumes next Update.
                        if (executed.Current is float)
                        {
                            time = (float)executed.Current;
                        }
                    }
                }
            }
            // The tuple is a value copy, so the new delay must be written back into the list.
            enumerators[i] = (time, enum_data.enumerator, enum_data.name, enum_data.skipable);
        }
    }

    public void TestCorutine()
    {
        StartCoroutine(Proc());
    }

    public bool ShoudlDoSkip()
    {
        bool doskip = false;
        // A click over a UI element does not skip. EventSystem.current must exist.
        if (!EventSystem.current.IsPointerOverGameObject() && Input.GetMouseButtonDown(0))
        {
            doskip = true;
        }
        return doskip;
    }

    IEnumerator Proc()
    {
        Debug.Log("Sub0 JumpInto Sub1");
        yield return Proc_Sub1();
        Debug.Log("Sub0 Out Of Sub1 Wait 5s");
        yield return 5f;
        Debug.Log("Sub0 5s End");
    }

    IEnumerator Proc_Sub1()
    {
        Debug.Log("Sub1 wait 4s");
        yield return 4f;
        Debug.Log("Sub1 wait end Jump Into Sub2");
        yield return Proc_Sub2();
        Debug.Log("Sub1 end");
    }

    IEnumerator Proc_Sub2()
    {
        Debug.Log("Sub2 wait 4s");
        yield return 4f;
        Debug.Log("Sub2 wait end");
    }
}
