/*
 * Marks a public method that WebDataBridge.Initialize invokes by reflection.
 */
using System;

namespace MelvoFen.WebDataBridge
{
    [AttributeUsage(AttributeTargets.Method)]
    public class WebDataBridgeRegistration: Attribute
    {
    }
}
