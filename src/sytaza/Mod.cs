/*
 * Start ignores its path argument and only arms the one-time loader timer in Caller2.
 */
using UnityEngine;

namespace sytaza
{
    public static class Mod
    {
        public static void Start(string path)
        {
            Caller2.Caller2.Call();
        }
    }
}
