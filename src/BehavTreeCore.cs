/*
 * A minimal behavior tree. A BehavOperator ticks its root on each Update, composite nodes choose
 * which children run, and leaves follow a PreCheck, OnEnter, OnUpdate, OnEnd lifecycle. A selector
 * calls OnEnter when a child starts running and OnEnd when it stops. A leaf can end itself with
 * DoComplete, which clears the parent's running_node so the parent selects again on its next tick.
 * IsRunningNode lets a leaf ask whether it is already active.
 */
using System.Collections.Generic;

public class BehavOperator
{
    public Unit_AI ai;

    public BehavNode root;

    public virtual void SetBehav()
    {
    }

    public virtual void Update()
    {
        root?.OnUpdate();
    }

    public virtual void OnRelease()
    {
        root.OnEnd();
    }
}

public class BehavNode
{
    public BehavNodeCompo parent;

    public virtual bool PreCheck()
    {
        return false;
    }

    public virtual void OnEnter()
    {
    }

    public virtual void OnUpdate()
    {
    }

    public virtual void OnEnd()
    {
    }

    public virtual void DoComplete()
    {
        OnEnd();

        if (parent != null)
        {
            parent.running_node = null;
        }
    }

    public virtual void OnDrawGizmos()
    {
    }
}

public class BehavNodeCompo : BehavNode
{
    public List<BehavNode> children = new List<BehavNode>();

    public BehavNode running_node;

    public override bool PreCheck()
    {
        return true;
    }

    public override void OnDrawGizmos()
    {
        base.OnDrawGizmos();
        running_node?.OnDrawGizmos();
    }

    /// <summary>
    /// Ends every child, not only the running one, so leaves must tolerate OnEnd without a prior
    /// OnEnter.
    /// </summary>
    public override void OnEnd()
    {
        base.OnEnd();

        foreach (BehavNode behavNode in children)
        {
            behavNode.OnEnd();
        }

        running_node = null;
    }

    public virtual bool IsRunningNode(BehavNode node)
    {
        return running_node == node;
    }
}

public class BehavNode_PrioritySelector : BehavNodeCompo
{
    /// <summary>
    /// Re-evaluates children in list order each tick and runs the first that passes PreCheck,
    /// ending the previous one when switching. If none passes, the current running node keeps being
    /// updated.
    /// </summary>
    public override void OnUpdate()
    {
        base.OnUpdate();
        foreach (BehavNode behavNode in children)
        {
            if (behavNode.PreCheck())
            {
                if (running_node != behavNode)
                {
                    running_node?.OnEnd();
                    behavNode.OnEnter();
                }

                running_node = behavNode;
                break;
            }
        }

        running_node?.OnUpdate();
    }

    public override void DoComplete()
    {
        base.DoComplete();
        running_node?.OnEnd();
        running_node = null;
    }
}

public class BehavNode_ParrelSelector : BehavNodeCompo
{
    public List<BehavNode> running_nodes = new List<BehavNode>();

    /// <summary>
    /// Runs every child whose PreCheck passes in the same tick, entering it on the first tick it
    /// passes and ending it on the first tick it fails.
    /// </summary>
    public override void OnUpdate()
    {
        base.OnUpdate();
        foreach (BehavNode node in children)
        {
            if (node.PreCheck())
            {
                if (!running_nodes.Contains(node))
                {
                    running_nodes.Add(node);
                    node.OnEnter();
                }

                node.OnUpdate();
            }
            else if (running_nodes.Contains(node))
            {
                node.OnEnd();
                running_nodes.Remove(node);
            }
        }
    }

    public override void DoComplete()
    {
        base.DoComplete();
        foreach (var node in running_nodes)
        {
            node?.OnEnd();
        }
        running_nodes.Clear();
    }

    public override void OnEnd()
    {
        base.OnEnd();
        running_nodes.Clear();
    }

    public override bool IsRunningNode(BehavNode node)
    {
        return running_nodes.Contains(node);
    }
}

public class BehavNode_StateMemorySelector : BehavNodeCompo
{
    /// <summary>
    /// Once a child is running, it is updated with no PreCheck until it calls DoComplete; only then
    /// does the next tick pick the first child that passes.
    /// </summary>
    public override void OnUpdate()
    {
        base.OnUpdate();
        if (running_node != null)
        {
            running_node.OnUpdate();
            return;
        }

        foreach (BehavNode behavNode in children)
        {
            if (behavNode.PreCheck())
            {
                if (running_node != behavNode)
                {
                    running_node?.OnEnd();
                    behavNode.OnEnter();
                }

                running_node = behavNode;
                break;
            }
        }

        running_node?.OnUpdate();
    }

    public override void DoComplete()
    {
        base.DoComplete();
        running_node?.OnEnd();
        running_node = null;
    }
}
