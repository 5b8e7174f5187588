using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using ReactiveUI;
using ReactiveUI.SourceGenerators;
using Torbelio.Baselib.Enums.System;
using Torbelio.Baselib.Enums.Motion;

namespace Torbelio.Controls.Base.ViewModels;

public partial class SystemStateViewModel : ReactiveObject
{
    /// <summary>
    /// 系统状态
    /// </summary>
    [Reactive] private SystemState _status;
}
