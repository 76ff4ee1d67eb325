/*
 * Exercises the behaviour tree with a rocket launch. A priority selector holds a countdown node
 * followed by a flight node, both acting on one static TestRocket, and the BehavOperator is ticked
 * every frame.
 */
using UnityEngine;

public class TestBTree : MonoBehaviour
{
    BehavOperator bop;
    void Start()
    {
        bop = new BehavOperator();
        BehavNode_PrioritySelector selector = new BehavNode_PrioritySelector();
        selector.children.Add(new BehavNode_CountDown());
        selector.children.Add(new BehavNode_Flight());
        bop.root = selector;
        TestRocket.theRocket = new TestRocket();
    }

    void Update()
    {
        bop.Update();
    }
}

public class TestRocket
{
    public static TestRocket theRocket;
    public float height;
    public float count_down = 10;
    public float vertical_speed;
    public float vertical_acc;
    public bool is_on_ground = true;
    public float MISSION_HEIGHT = 500000f;

    public void Launch()
    {
        this.is_on_ground = false;
        vertical_acc = 0f;
    }

    /// <summary>
    /// Euler step: speed is updated first, then height from the new speed. At acceleration 10,
    /// height after t seconds is about 5t², so reaching 500000 takes about 316 s.
    /// </summary>
    public void Update()
    {
        vertical_speed += vertical_acc * Time.deltaTime;
        height += vertical_speed * Time.deltaTime;
    }
}
public class BehavNode_CountDown : BehavNode
{
    public int last_reported = -1;
    public override bool PreCheck()
    {
        return TestRocket.theRocket.is_on_ground;
    }

    public override void OnEnter()
    {
        base.OnEnter();
        Debug.Log("开始倒计时");
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        TestRocket.theRocket.count_down -= Time.deltaTime;
        if (TestRocket.theRocket.count_down <= 0)
        {
            Debug.Log("发射！");
            TestRocket.theRocket.Launch();
        }
        else
        {
            int time_int = (int)TestRocket.theRocket.count_down;
            if (time_int > 0)
            {
                // Starting at -1 lets the first whole second be logged. After that a line is
                // logged only when the whole part drops, so 9.98 logs 9 and nothing more appears
                // until 8.99; zero is never logged.
                if (last_reported == -1 || last_reported > time_int)
                {
                    Debug.Log("倒计时:" + time_int);
                    last_reported = time_int;
                }
            }
        }
    }
}

public class BehavNode_Flight : BehavNode
{
    /// <summary>
    /// Before launch the height is 0, which is below MISSION_HEIGHT, so this precheck passes
    /// alongside the countdown's.
    /// </summary>
    public override bool PreCheck()
    {
        return TestRocket.theRocket.height < TestRocket.theRocket.MISSION_HEIGHT;
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        TestRocket.theRocket.vertical_acc = 10;
        TestRocket.theRocket.Update();
        Debug.Log(TestRocket.theRocket.height);
    }
}
