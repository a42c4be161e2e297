// Stand-in for R2API: the language submodule, which puts its strings into the game's string table.
using System;
using RoR2;

namespace R2API
{
    public static class LanguageAPI
    {
        public static void Add(string token, string text)
        {
            Language.strings[token] = text;
        }
    }
}

namespace R2API.Utils
{
    public class R2APISubmoduleDependency : Attribute
    {
        public R2APISubmoduleDependency(params string[] submodules)
        {
        }
    }
}
