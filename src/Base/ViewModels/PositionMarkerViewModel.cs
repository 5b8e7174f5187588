using System;
using ReactiveUI;
using ReactiveUI.SourceGenerators;

namespace Torbelio.Controls.Base.ViewModels
{
    public partial class PositionMarkerViewModel : ReactiveObject
    {
        /// <summary>
        /// 横坐标中心点
        /// </summary>
        [Reactive]
        private double _centerX;
        
        /// <summary>
        /// 纵坐标中心点
        /// </summary>
        [Reactive]
        private double _centerY;
        
        /// <summary>
        /// 标记的横坐标
        /// </summary>
        [Reactive]
        private double _markedPositionX;
        
        /// <summary>
        /// 标记的纵坐标
        /// </summary>
        [Reactive]
        private double _markedPositionY;
        
        /// <summary>
        /// 标记的大小
        /// </summary>
        [Reactive]
        private double _markerSize = 20;
        
        // 当 CenterX/CenterY/MarkerSize 发生变化时，通知 UI 左上角属性变化
        public PositionMarkerViewModel()
        {
            // The left-top values are derived and have no setter of their own, so they must be
            // raised whenever one of their inputs changes.
            this.WhenAnyValue(x => x.CenterX, x => x.CenterY, x => x.MarkerSize)
                .Subscribe(_ =>
                {
                    this.RaisePropertyChanged(nameof(LeftTopX));
                    this.RaisePropertyChanged(nameof(LeftTopY));
                });
        }

        // 计算左上角 X，使 Marker 的中心点正好位于标记坐标
        public double LeftTopX => _centerX - (_markerSize / 2);

        // 计算左上角 Y，使 Marker 的中心点正好位于标记坐标
        public double LeftTopY => _centerY - (_markerSize / 2);
    }
}
