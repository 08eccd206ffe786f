/*
 * Wraps a COM Chart and hands out its axes, chart area, chart groups, plot area and series as
 * wrappers created on first request. Each of the five LazyDisposableComObject fields pairs a COM
 * getter with a factory that passes on the same IComRelease and IDispatcherGuard. The chart area,
 * chart groups, plot area and series getters dispose the whole chart and rethrow when the lazy
 * lookup raises InvalidObjectException. Dispose disposes the five lazy holders first and releases
 * the COM chart last.
 */
using Dratanor.Office;
using Dratanor.Office.Augmentation;
using Microsoft.Office.Interop.PowerPoint;
using System;

namespace Dratanor.PowerPoint {
    internal sealed class Chart : IChart, IDisposable {
        private readonly LazyDisposableComObject<Axes, AxisCollection> _axisCollection;
        private readonly LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.ChartArea, Dratanor.PowerPoint.ChartArea> _chartArea;

        private readonly LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.ChartGroups, Dratanor.PowerPoint.ChartGroups>
            _chartGroupsCollection;

        private readonly Microsoft.Office.Interop.PowerPoint.Chart _com_chart;
        private readonly Office.InteropServices.IComRelease _comRelease;
        private readonly IDispatcherGuard _dispatcherGuard;
        private readonly Foundation.InterlockedBoolean _isDisposed = new Foundation.InterlockedBoolean(false);
        private readonly LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.PlotArea, Dratanor.PowerPoint.PlotArea> _plotArea;
        private readonly LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.SeriesCollection, Dratanor.PowerPoint.SeriesCollection>
            _seriesCollection;

        public Chart(Microsoft.Office.Interop.PowerPoint.Chart com_chart, Office.InteropServices.IComRelease comRelease, IDispatcherGuard dispatcherGuard) {
            // A null COM chart is rejected here, because every lazy getter below dereferences it.
            _com_chart = com_chart ?? throw new ArgumentNullException("com_chart");
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;

            // Type.Missing leaves the optional COM argument unspecified.
            _chartGroupsCollection = new LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.ChartGroups, Dratanor.PowerPoint.ChartGroups>(
                () => _com_chart.ChartGroups(Type.Missing),
                n => new Dratanor.PowerPoint.ChartGroups(n, comRelease, dispatcherGuard),
                dispatcherGuard);

            _seriesCollection = new LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.SeriesCollection, Dratanor.PowerPoint.SeriesCollection>(
                () => _com_chart.SeriesCollection(Type.Missing),
                n => new Dratanor.PowerPoint.SeriesCollection(n, comRelease, dispatcherGuard),
                dispatcherGuard);

            _plotArea = new LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.PlotArea, Dratanor.PowerPoint.PlotArea>(
                () => _com_chart.PlotArea,
                n => new Dratanor.PowerPoint.PlotArea(n, comRelease, dispatcherGuard),
                dispatcherGuard);

            _chartArea = new LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.ChartArea, Dratanor.PowerPoint.ChartArea>(
                () => _com_chart.ChartArea,
                n => new Dratanor.PowerPoint.ChartArea(n, comRelease, dispatcherGuard),
                dispatcherGuard);

            // Only primary-group axes are fetched; Type.Missing leaves the axis type unspecified.
            _axisCollection = new LazyDisposableComObject<Axes, AxisCollection>(
                () => _com_chart.Axes(Type.Missing, XlAxisGroup.xlPrimary),
                n => new AxisCollection(n, comRelease, dispatcherGuard),
                dispatcherGuard);
        }

        public IAxisCollection Axes {
            // Exceptions from GetValue pass straight to the caller, and the chart stays
            // undisposed.
            get { return _axisCollection.GetValue(); }
        }

        public IChartArea ChartArea {
            get {
                try {
                    return _chartArea.GetValue();
                } catch (Office.Exceptions.InvalidObjectException) {
                    Dispose();
                    throw;
                }
            }
        }

        public IChartGroups ChartGroups {
            get {
                try {
                    return _chartGroupsCollection.GetValue();
                } catch (Office.Exceptions.InvalidObjectException) {
                    Dispose();
                    throw;
                }
            }
        }

        public ChartType ChartType {
            get {
                try {
                    // The cast between XlChartType and ChartType goes by underlying value with no
                    // range check, so a COM value that has no ChartType member still comes back as
                    // that number.
                    return (ChartType)_com_chart.ChartType;
                } catch (Exception ex) {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
            set {
                try {
                    // The value is cast to XlChartType without a check, and COM failures surface
                    // through ExceptionWrapper.
                    _com_chart.ChartType = (Microsoft.Office.Core.XlChartType)value;
                } catch (Exception ex) {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        public IPlotArea PlotArea {
            get {
                try {
                    return _plotArea.GetValue();
                } catch (Office.Exceptions.InvalidObjectException) {
                    Dispose();
                    throw;
                }
            }
        }

        public ISeriesCollection SeriesCollection {
            get {
                try {
                    return _seriesCollection.GetValue();
                } catch (Office.Exceptions.InvalidObjectException) {
                    Dispose();
                    throw;
                }
            }
        }

        public void Dispose() {
            // The check runs before the disposed flag, so repeated calls are still checked; when
            // CompareExchangeTo(true) returns true, nothing is released again.
            _dispatcherGuard.CheckDispatcher();
            if (_isDisposed.CompareExchangeTo(true)) {
                return;
            }
            // The child wrappers are disposed before the parent COM chart they were fetched from
            // is released.
            _axisCollection.Dispose();
            _plotArea.Dispose();
            _chartArea.Dispose();
            _seriesCollection.Dispose();
            _chartGroupsCollection.Dispose();
            _comRelease.IfComObjectThenRelease(_com_chart);
        }
    }
}
