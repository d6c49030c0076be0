/*
 * Start creates a named test GameObject and logs once. Update and Destroy are empty, and this is
 * not a MonoBehaviour, so callers must invoke all three.
 */
using UnityEngine;

namespace LORLALIN
{
    public class GameMain
    {
        GameObject m_TestGameObject;

        public void Start()
        {
            m_TestGameObject = new GameObject("TestGameObject");
            Debug.Log("Test Init");
        }
        public void Update()
        {}
        public void Destroy()
        {}

    }
}
