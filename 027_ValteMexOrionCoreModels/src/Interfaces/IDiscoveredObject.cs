/*
 * Defines contracts for nodes of a discovered-object tree, each knowing its parent, children,
 * display name, selection and root status, with optional interfaces adding a selection tag, a
 * display order and an icon.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Models.Interfaces
{
  public interface IDiscoveredObject
  {
    string DisplayName { get; }
    bool IsChildOf(IDiscoveredObject parent);
    bool IsListedAsResource { get; }
    bool IsRootObject { get; }
    IDiscoveredObject Parent { get; set; }
    List<IDiscoveredObject> Children { get; }
    bool IsSelected { get; set; }
  }

  public interface IDisoveredObjectSelectionTag
  {
    string SelectionTag { get; }
  }

  public interface IDiscoveredObjectTreeOrder
  {
    int DisplayOrder { get; }
  }

  public interface IDiscoveredObjectWithIcon
  {
    String Icon { get; }
  }
}
