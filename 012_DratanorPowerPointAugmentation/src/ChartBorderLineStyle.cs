/*
 * Lists the line styles a chart border can report, each pinned to an explicit integer so raw
 * numeric codes cast straight to a member.
 */
using System;

namespace Dratanor.PowerPoint.Augmentation
{
    public enum ChartBorderLineStyle
    {
        Continuous = 1,
        Dash = -4115,
        DashDot = 4,
        DashDotDot = 5,
        Dot = -4118,
        Double = -4119,
        LineStyleNone = -4142,
        SlantDashDot = 13,
        Automatic = -4105,
        Gray25 = -4124,
        Gray50 = -4125,
        Gray75 = -4126
    }
}
