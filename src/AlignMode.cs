/*
 * Bit flags for horizontal and vertical text alignment, combined with bitwise OR; zero means
 * unknown.
 */
using System;

[Flags]
public enum AlignMode
{
    eAlignModeUnknown = 0,
    eAlignModeCenter = 1,
    eAlignModeLeft = 2,
    eAlignModeRight = 4,
    eAlignModeVerticalCenter = 8,
    eAlignModeVerticalTop = 16,
    eAlignModeVerticalBottom = 32,
}
