// Stand-in for Graph Maker's WMG_Axis_Graph and WMG_Axis: plain axis settings and the series added to the graph.
using UnityEngine;

public class WMG_Axis_Graph : MonoBehaviour
{
    public WMG_Axis xAxis = new WMG_Axis();
    public WMG_Axis yAxis = new WMG_Axis();

    // Nothing is drawn, so the pivot is only kept.
    private WMG_Text_Functions.WMGpivotTypes linePivot;

    public WMG_Series addSeries()
    {
        return new WMG_Series(transform);
    }

    public void changeAllLinePivots(WMG_Text_Functions.WMGpivotTypes pivot)
    {
        linePivot = pivot;
    }
}

public class WMG_Axis
{
    public float AxisMinValue;
    public float AxisMaxValue;
    public bool MaxAutoShrink;
    public bool MaxAutoGrow;
    public bool MinAutoShrink;
    public bool MinAutoGrow;
}

public static class WMG_Text_Functions
{
    public enum WMGpivotTypes
    {
        Top
    }
}
