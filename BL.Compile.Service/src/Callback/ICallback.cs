/*
 * Contract for callback registries: build a map from assemblies, load a product family's
 * configuration, and report the callback type. The generic form adds lookup of T by name.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace BL.Compile.Service.Callback
{
    internal interface ICallback
    {
        void GenerateCallbackMap(List<Assembly> assemblies);

        void LoadCallbackConfig(ProductFamily productFamily);

        Type CallbackType { get; }
    }

    internal interface ICallback<T> : ICallback
        where T : class
    {
        Dictionary<string, T> CallbackMap { get; }

        T GetCallback(string name);
    }
}
