// Placeholders for the obfuscator's hidden-string getters. By the project's rule hidden strings
// are not decoded: each getter decodes nothing and only hands back a placeholder, the number it
// was given as text, or for a text key a token made from that text (letters and digits only, so it
// can stand in a file name), and the obfuscator's start-up calls do nothing.
using System;

/// <summary>Hidden strings of cRegistrySections.</summary>
internal static class StringDecoder
{
    internal static string Decode(int nId)
    {
        return nId.ToString();
    }
}

/// <summary>Hidden strings of cSMGlobal.</summary>
internal static class Globals
{
    internal static void Initialize()
    {
    }

    internal static string DecryptString(int nId)
    {
        return nId.ToString();
    }
}

/// <summary>Hidden strings of cSerializer, keyed by their obfuscated text.</summary>
internal static class Utilities
{
    internal static string GetXORString(string sHidden)
    {
        return HiddenStringToken.Of(sHidden);
    }
}

/// <summary>Hidden strings of the browser cleaner, keyed by their obfuscated hex text.</summary>
internal static class Programm
{
    internal static string sXORKey(string sHidden)
    {
        return HiddenStringToken.Of(sHidden);
    }
}

/// <summary>A stable token for a text key: "s" and the key's 32-bit FNV-1a hash in hex.</summary>
internal static class HiddenStringToken
{
    internal static string Of(string sHidden)
    {
        uint nHash = 2166136261;
        foreach (char c in sHidden)
            nHash = (nHash ^ c) * 16777619;
        return "s" + nHash.ToString("x8");
    }
}

namespace XOpBj3vApnB5jwKLi1kT
{
    internal static class UuJNLJvAgROm4WWl6UY9
    {
        internal static string wsAvs8oy8sv(int nId)
        {
            return nId.ToString();
        }
    }
}

namespace StringProtection
{
    internal static class ProtectedStrings
    {
        internal static string Get(int nId)
        {
            return nId.ToString();
        }
    }
}

namespace StringResources
{
    internal static class Decoder
    {
        internal static string GetString(int nId)
        {
            return nId.ToString();
        }
    }
}

namespace nY7uJfvKPtl7QXRSTt8S
{
    internal static class Q2DWcXvKtviuFmoAb9T6
    {
        /// <summary>The obfuscator's start-up call; there is nothing to set up.</summary>
        internal static void JUIvFufVpSB()
        {
        }
    }
}

namespace VUos0xT6JfjRCcM0jsG
{
    internal static class qZPWTOTJqe5iV2dmcQc
    {
        /// <summary>The obfuscator's start-up call; there is nothing to set up.</summary>
        internal static void VpRTW9rJAF()
        {
        }
    }
}
