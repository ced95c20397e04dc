/*
 * Declares delegate signatures for form callbacks and control editor events; the types hold no
 * logic of their own.
 */
using System;
using System.Windows.Forms;
using DiverPocket.Gui;
using DiverPocket.Gui.Controls;

// 単独で使われる＝既存のデリゲートへのリンク用
namespace DiverPocket.Gui {
	/// <summary>
	/// Handlers receive only the dialog result, with no sender argument.
	/// </summary>
	public delegate void FormCloseEventHandler(DialogResult dReturn);
	public delegate void NewProjectNameEventHandler(string tbProjectName);
}

// Controlsで使われる＝新規のデリゲートで追加したもの
namespace DiverPocket.Gui.Controls {
	public delegate void MethodClusterEditorEventHandler(object sender, MethodClusterEditorEventArgs e);
	public delegate void MethodEditorEventHandler(object sender, MethodEditorEventArgs e);
	/// <summary>
	/// Marked internal, so only code in this assembly can use it.
	/// </summary>
	internal delegate void ValueChangedEventHandler(object sender, EventArgs e);
}
