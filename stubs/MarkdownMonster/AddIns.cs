// Plain stand-in for the host editor's add-in base (the host editor is not rebuilt).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MarkdownMonster.AddIns;

/// <summary>
/// Base of an add-in: the host calls OnApplicationStart once and runs the entries the add-in put
/// into MenuItems.
/// </summary>
public abstract class MarkdownMonsterAddin
{
    public List<AddInMenuItem> MenuItems { get; } = new List<AddInMenuItem>();

    public virtual void OnApplicationStart()
    {
    }
}

public class AddInMenuItem
{
    public string Caption { get; set; }

    public Func<Task> Execute { get; set; }
}
