// Stand-in for the client's AssemblyManager: finds the shaders it was given.
using System.Collections.Generic;
using UnityEngine;

public static class AssemblyManager
{
    public static Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

    public static Shader GetShader(string name)
    {
        if (!shaders.TryGetValue(name, out Shader shader))
        {
            shader = Shader.Find(name);
        }
        return shader;
    }
}
