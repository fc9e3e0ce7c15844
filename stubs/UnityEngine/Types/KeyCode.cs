// Stand-in for UnityEngine (InputModule): KeyCode, with Unity's values for the keys the code reads.
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        Alpha6 = 54,
        Alpha7 = 55,
        Alpha8 = 56,
        Alpha9 = 57,
        A = 97,
        B = 98,
        C = 99,
        D = 100,
        E = 101,
        F = 102,
        H = 104,
        K = 107,
        M = 109,
        N = 110,
        P = 112,
        Q = 113,
        R = 114,
        S = 115,
        U = 117,
        V = 118,
        W = 119,
        X = 120,
        KeypadEnter = 271,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276
    }
}
