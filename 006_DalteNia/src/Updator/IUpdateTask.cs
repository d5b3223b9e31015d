/*
 * Contract for an update task: name, description, a status-change event and a Run call taking one
 * parameter.
 */
using System;

namespace Updator
{
    public interface IUpdateTask
    {
        // name
        string Name { get; }
        // desc
        string Description { get; }
        // status 
        event System.EventHandler<UpateTaskArgs> StatusChanged;
        bool Run(object param);
    }
}
