/*
 * Debug button, hidden unless allow_debug is set, that starts the bench test.
 */
using UnityEngine;

public class BenchTest_Button : MonoBehaviour
{
    void Start()
    {
        gameObject.SetActive(SingletonCMN<GlobalObject>.self.allow_debug);
    }

    public void OnBtn_StartTest()
    {
        BenchTest.StartBenchTest();
    }
}
