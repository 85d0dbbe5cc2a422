using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DRAVEVIO.Robotics.Controllers;
using DRAVEVIO.Robotics.EPS.Base;
using DRAVEVIO.Robotics.EPS.Controls;
using DRAVEVIO.Robotics.EPS.Forms;
using DRAVEVIO.Robotics.EPS.Manager;
using DRAVEVIO.Robotics.RobotStudio.Controllers;
using RobotStudio.Services.RobApi.Internal;
using WizardBase;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EPS_Wizard.Tests
{
	/// <summary>
	/// A copy of the sample virtual controller Cell1 in a temporary folder, selected the way the
	/// host selects a controller.
	/// </summary>
	internal sealed class Cell : IDisposable
	{
		public readonly string Folder = Path.Combine(Path.GetTempPath(), "eps_cell_" + Guid.NewGuid().ToString("N"));

		public Cell(Func<string, string> moc = null)
		{
			string source = AppDomain.CurrentDomain.BaseDirectory;
			while (!Directory.Exists(Path.Combine(source, "stubs", "controllers", "Cell1")))
				source = Path.GetDirectoryName(source);
			source = Path.Combine(source, "stubs", "controllers", "Cell1");
			foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
			{
				string target = Folder + file.Substring(source.Length);
				Directory.CreateDirectory(Path.GetDirectoryName(target));
				if (!Path.GetFileName(file).StartsWith("psc_"))
					File.Copy(file, target);
			}
			if (moc != null)
				File.WriteAllText(Path.Combine(Folder, "MOC.cfg"), moc(File.ReadAllText(Path.Combine(Folder, "MOC.cfg"))));
			var reference = new ControllerObjectReference(Folder) { RobControllerConnection = new RobControllerConnection(Folder) };
			using (var controller = new Controller(Folder))
				ControllerManager.ControllerReferences[controller.SystemId] = reference;
			ControllerManager.SelectedControllerObject = reference;
		}

		public string Psc(string file)
		{
			return Path.Combine(Folder, "SYSTEM", "INTERNAL", "OPTIONS", "PSC", file);
		}

		/// <summary>
		/// Sets a key of controller.txt; a null value removes it.
		/// </summary>
		public void Set(string key, string value)
		{
			string path = Path.Combine(Folder, "controller.txt");
			var lines = File.ReadAllLines(path).Where(l => !l.StartsWith(key + "=")).ToList();
			if (value != null)
				lines.Add(key + "=" + value);
			File.WriteAllLines(path, lines);
		}

		public void Dispose()
		{
			Directory.Delete(Folder, true);
		}
	}

	/// <summary>
	/// Answers the modal dialogs that the code under test opens, from a timer that ticks in their
	/// message loops, so that no test waits for a person.
	/// </summary>
	internal sealed class Modal : IDisposable
	{
		private readonly Timer timer = new Timer { Interval = 30 };
		private readonly HashSet<Form> done = new HashSet<Form>();

		/// <summary>Caption and text of each message box, and each readback shown.</summary>
		public readonly List<string> Shown = new List<string>();
		/// <summary>The button a message box is answered with, when it has one.</summary>
		public string Answer = "Yes";
		public bool ConfirmReadback = true;
		/// <summary>Where the readback is saved before it is confirmed, if set.</summary>
		public string SaveReadbackTo;
		/// <summary>The file a file dialog is given.</summary>
		public string FileName;
		public Action<ExtAxisDataDlg> Axis;
		/// <summary>Called with the wizard window while it is shown; true when done with it.</summary>
		public Func<DefaultWizard, bool> Wizard;

		public Modal()
		{
			timer.Tick += Tick;
			timer.Start();
		}

		public bool Saw(string text)
		{
			return Shown.Any(s => s.Contains(text));
		}

		private void Tick(object sender, EventArgs e)
		{
			// A dialog shown again (a file dialog is) is answered again.
			done.RemoveWhere(form => !form.Visible);
			foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
			{
				if (!form.Visible || done.Contains(form))
					continue;
				if (form is DefaultWizard)
				{
					if (Wizard != null && form.Modal && Wizard((DefaultWizard)form))
						done.Add(form);
					continue;
				}
				if (!form.Modal)
					continue;
				done.Add(form);
				// Answered from the form's own message loop, so that a dialog it opens in turn is
				// answered by a later tick.
				form.BeginInvoke(new Action(() => Respond(form)));
			}
		}

		private void Respond(Form form)
		{
			if (form.GetType().Name == "MessageBoxForm")
			{
				FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
				Shown.Add(form.Text + ": " + text?.GetValue(form));
				List<Button> buttons = form.Controls.OfType<Button>().ToList();
				(buttons.FirstOrDefault(b => b.Text == Answer) ?? buttons[0]).PerformClick();
			}
			else if (form is ExtAxisDataDlg)
			{
				Axis?.Invoke((ExtAxisDataDlg)form);
				Get<Button>(form, "btnOk").PerformClick();
			}
			else if (form is DataDisplayDlg)
			{
				Shown.Add(Get<TextBox>(form, "txtConfiguration").Text);
				if (SaveReadbackTo != null)
				{
					FileName = SaveReadbackTo;
					Get<Button>(form, "btnSave").PerformClick();
				}
				Get<Button>(form, ConfirmReadback ? "btnOK" : "btnCancel").PerformClick();
			}
			else if (form.GetType().Name == "DialogForm")
			{
				form.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = FileName;
				form.Controls.OfType<Button>().First(b => b.Text == "Open" || b.Text == "Save").PerformClick();
			}
		}

		public static T Get<T>(Control root, string name) where T : Control
		{
			return (T)(root.Controls.Find(name, false).FirstOrDefault(c => c is T) ?? root.Controls.Find(name, true).First(c => c is T));
		}

		public void Dispose()
		{
			timer.Dispose();
		}
	}

	/// <summary>
	/// The wizard as the start class builds it, with its own data, shown without blocking.
	/// </summary>
	internal sealed class Session : IDisposable
	{
		public readonly DataManager Data = new DataManager();
		public readonly DefaultWizard Window = new DefaultWizard();

		public Session()
		{
			Window.AddPage(new WizStart(Data));
			Window.AddPage(new WizSelectedController(Data));
			Window.AddPage(new WizConfigFormat(Data));
			Window.AddPage(new WizSelectMechUnit(Data));
			Window.AddPage(new WizConfigMAR(Data));
			Window.AddPage(new WizConfigOSR(Data));
			Window.AddPage(new WizConfigSyncPos(Data));
			Window.AddPage(new WizConfigCalibOffsets(Data));
			Window.AddPage(new WizFinish(Data));
			Window.Show();
		}

		public PageBase Page
		{
			get { return Window.CurrentPage; }
		}

		public void Click(string button)
		{
			Modal.Get<Button>(Window, button).PerformClick();
		}

		public void Next()
		{
			Click("btnNext");
		}

		public void GoTo(string page)
		{
			for (int i = 0; i < 9 && Page.Name != page; i++)
				Next();
			Assert.Equal(page, Page.Name);
		}

		public T Get<T>(string name) where T : Control
		{
			return Modal.Get<T>(Page, name);
		}

		/// <summary>
		/// Ticks the named units on the unit selection page.
		/// </summary>
		public void Select(params string[] units)
		{
			GoTo("WizSelectMechUnit");
			foreach (MechUnitControl unit in Page.Controls.Find("MechUnitControl", true).OfType<MechUnitControl>())
				if (units.Contains(unit.UnitName))
					Modal.Get<CheckBox>(unit, "checkEnabled").Checked = true;
		}

		/// <summary>
		/// Builds the configuration of the named units and moves on to the next page.
		/// </summary>
		public void Configure(params string[] units)
		{
			Select(units);
			Next();
		}

		public void Dispose()
		{
			Window.Dispose();
			Data.Dispose();
		}
	}
}
