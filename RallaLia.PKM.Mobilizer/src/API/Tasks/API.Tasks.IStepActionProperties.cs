/*
 * Base for action properties, with Type as a string, not an enum.
 */
using System;

namespace RallaLia.PKM.Mobilizer.API.Tasks
{
    public interface IStepActionProperties
    {
        string Type { get; }
    }
}
