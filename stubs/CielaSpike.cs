// Stand-in for the CielaSpike threading plug-in: StartCoroutineAsync runs a coroutine to its end on a
// worker thread, away from the frame loop.
using System;
using System.Collections;
using System.Threading.Tasks;
using UnityEngine;

namespace CielaSpike
{
    public static class CoroutineAsyncExtensions
    {
        public static Task StartCoroutineAsync(this MonoBehaviour behaviour, IEnumerator routine)
        {
            return Task.Run(() =>
            {
                try
                {
                    while (routine.MoveNext())
                    {
                    }
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.Log(e);
                }
            });
        }
    }
}
