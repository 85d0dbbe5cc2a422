using System.ComponentModel;
using System.Collections;
using System.Windows.Forms;
using DRAVEVIO.Robotics.EPS.BasicXML;

namespace DRAVEVIO.Robotics.EPS.Controls
{
  public class MechConfigControl : System.Windows.Forms.UserControl
  {
    private IMechUnit mechUnit;
    private System.Windows.Forms.GroupBox grpAxisList;
    private System.ComponentModel.IContainer components = null;

    public MechConfigControl()
    {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();
    }

    public void AddAxisConfigControl(Control control)
    {
      control.Dock = DockStyle.Top;

      grpAxisList.Controls.Add(control);
      // Dock Top lays out from the highest child index down. Moving each new control to index 0
      // stacks the axes top to bottom in the order they were added.
      grpAxisList.Controls.SetChildIndex(control, 0);
    }

    public IEnumerable AxisConfigurationControls
    {
      get
      {
        // This is the live collection, not a copy. It enumerates by child index, so the newest
        // control comes first.
        return grpAxisList.Controls;
      }
    }

    /// <summary>
    /// Gets or sets the mechanical unit to which this control is connected.
    /// </summary>
    [Browsable(false)]
    public IMechUnit MechUnit
    {
      get
      {
        return mechUnit;
      }
      set
      {
        if (value == mechUnit)
          return;

        mechUnit = value;
        // Must not be set to null, since the caption reads its Name.
        grpAxisList.Text = mechUnit.Name;
      }
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }


    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MechConfigControl));
      this.grpAxisList = new System.Windows.Forms.GroupBox();
      this.SuspendLayout();
      // 
      // grpAxisList
      // 
      resources.ApplyResources(this.grpAxisList, "grpAxisList");
      this.grpAxisList.Name = "grpAxisList";
      this.grpAxisList.TabStop = false;
      // 
      // MechConfigControl
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.grpAxisList);
      this.DoubleBuffered = true;
      this.Name = "MechConfigControl";
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

  }
}
