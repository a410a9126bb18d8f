using System;
using UnityEngine;

public class GameServiceManager : MonoBehaviour
{
    /// <summary>
    /// The no-op default means raising it needs no null check.
    /// </summary>
    public static event Action UserLoginSucceeded = () => { };
    // Start is called before the first frame update
    void Start()
    {
        
        
    }


    // Update is called once per frame
    void Update()
    {
    }
}
