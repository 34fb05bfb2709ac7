/*
 * Bit flags for control movement axes; Both equals Horizontal | Vertical, that is 1 + 2.
 */
using System;

namespace CnControls
{
  [Flags]
  public enum ControlMovementDirection
  {
    Horizontal = 1 << 0,
    Vertical = 1 << 1,
    Both = 3,
  }
}
