/*
 * Packages the open knowledge object for augmented reality use. Export builds a zip package in a
 * temporary folder and writes the model into it, then the flow, label and task metadata, then the
 * AR files from the source package, and finally copies the package to the chosen output path.
 * SaveModel must run first, because it creates the package folder that every later step writes
 * into. Progress is shown by raising status bar and cursor events on the context's event hub, and
 * the temporary folder is removed whether the export succeeds or fails.
 */
namespace RallaLia.PKM.Extension.ARExporter {
  using System;
  using System.IO;
  using System.Collections;
  using System.Collections.Generic;
  using ICSharpCode.SharpZipLib;
  using Quaranor.DataProvider;
  using RallaLia.Extensibility.KnowledgeObject;
  using RallaLia.Extensibility.N3D;
  using RallaLia.Extensibility.N3DServices;
  using RallaLia.PKM.Events;
  using RallaLia.PKM.Diagnostics;
  using RallaLia.PKM.N3DServices;
  using RallaLia.PKM.Framework.Events;
  using System.Windows.Forms;
  using System.Xml;
  using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
  using Quaranor;
  using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks;
  using RallaLia.PKM.Framework.FileManagement;
  using Directory = System.IO.Directory;
  using ITask = RallaLia.Extensibility.KnowledgeObject.Tasks.ITask;
  using ITaskStep = RallaLia.Extensibility.KnowledgeObject.Tasks.ITaskStep;
  public class ExportController {
    /// <summary>
    /// The output file is written only by the last step, so if any earlier step throws, nothing
    /// reaches outputLocation; on success an existing file there is overwritten.
    /// </summary>
    public static void Export(IKnowledgeObjectContext context, IFileFinder sourceFinder, string outputLocation) {
      EventHub eventHub = EventHubController.Instance[context.EventHubKey];
      // The work folder has a fixed name under the temp path, and the finally block deletes it
      // together with everything inside it.
      string tempDirectory = Path.Combine(Path.GetTempPath(), "ArTemp");
      try {
        SetMouseCursor(eventHub, Cursors.WaitCursor);
        Directory.CreateDirectory(tempDirectory);
        SetStatusBarText(eventHub, "Exporting model...");
        // The returned folder is the package at tempDirectory\temp.3ko, and each following step
        // adds its entries to it.
        ZipfileFolder folder = SaveModel(context, tempDirectory);
        SetStatusBarText(eventHub, "Exporting flows...");
        SaveFlows(sourceFinder, folder);
        SetStatusBarText(eventHub, "Exporting labels...");
        SaveLabels(context, folder);
        SetStatusBarText(eventHub, "Exporting tasks...");
        SaveTasks(context, folder);
        SetStatusBarText(eventHub, "Copying augmented reality data...");
        CopyARData(sourceFinder, folder);
        File.Copy(folder.Path, outputLocation, true);
      } finally {
        // The recursive delete also removes temp.3ko, so the package outlives the export only as
        // the copy at outputLocation.
        Directory.Delete(tempDirectory, true);
        // The cursor and status bar are reset even when a step has thrown.
        SetMouseCursor(eventHub, Cursors.Default);
        SetStatusBarText(eventHub, String.Empty);
      }
    }
    
    /// <summary>
    /// Creates an empty package and registers one model data item for each available part, keyed by
    /// the part's ID. It then saves the workspace data into the package, with cubes that belong to
    /// no part taken out of the scene during the save.
    /// </summary>
    private static ZipfileFolder SaveModel(IKnowledgeObjectContext context, string tempDirectory) {
      string modelPackage = Path.Combine(tempDirectory, "temp.3ko");
      FileSaver saver = new FileSaver();
      saver.NewZipFile(modelPackage);
      ZipfileFolder zipfolder = new ZipfileFolder(modelPackage);
      FileFinder finder = new FileFinder(zipfolder.Path, String.Empty, true);
      //drop all editing-only pixelcubes
      List<IVPixelCube> vpcs = new List<IVPixelCube>();
      ModelDataManager manager = new ModelDataManager();
      // Each part's cube is recorded, so the next loop can tell which workspace cubes belong to no
      // part.
      foreach (IHierarchyPartNode node in context.KnowledgeObject.AvailableParts.Values) {
        IVPixelCube vpc = Hack.GetVpc(node.Part);
        vpcs.Add(vpc);
        manager.AddModelDataItem(ModelDataManager.CreateModelDataItem(vpc), node.ID);
      }
      // The unreferenced cubes are gathered into their own list, so the same list drives both the
      // erase loop and the reinsertion in the finally block.
      ArrayList notReferencedVpcs = new ArrayList();
      foreach (IVPixelCube vpc in context.ActiveConfiguration.Workspace.VPixelCubes) {
        if (!vpcs.Contains(vpc)) {
          notReferencedVpcs.Add(vpc);
        }
      }
      foreach (IVPixelCube vpc in notReferencedVpcs) {
        context.ActiveConfiguration.Workspace.Pixel3Scene.Erase(vpc);
      }
      //you gotta save the data from the knowledge object! Not the current workspace scene!
      try {
        manager.Save(finder.Folder, context.ActiveConfiguration.Workspace, true);
      } finally {
        // The cubes erased above are put back so the editing scene looks the same after the export.
        // This step also runs if Save throws.
        foreach (IVPixelCube vpc in notReferencedVpcs) {
          context.ActiveConfiguration.Workspace.Pixel3Scene.Insert(vpc);
        }
      }
      return zipfolder;
    }

    /// <summary>
    /// Copies the source package's flow file into Metadata\flow.xml; a null or zero-length stream
    /// writes no entry at all.
    /// </summary>
    private static void SaveFlows(IFileFinder sourceFinder, ZipfileFolder output) {
      using (Stream s = sourceFinder.GetStream(KOFiles.Ft)) {
        if (s != null && s.Length > 0) {
          const string name = "Metadata\\flow.xml";
          OStream os = output.NewFile(name);
          byte[] data = new byte[s.Length];
          s.Read(data, 0, (int)s.Length);
          os.Write(data, (int)s.Length);
          os.Close();
        }
      }

    }
    /// <summary>
    /// Writes Metadata\labels.xml with one Label element per available part, holding the part's ID,
    /// its name and each defined label name paired with that part's value.
    /// </summary>
    private static void SaveLabels(IKnowledgeObjectContext context, ZipfileFolder output) {
      List<string> definedLabels = new List<string>(context.ActiveConfiguration.LabelDataManager.GetAllLabelNames(true));
      XmlDocument document = new XmlDocument();
      XmlElement root = document.CreateElement("Labels");
      foreach (IHierarchyPartNode node in context.KnowledgeObject.AvailableParts.Values) {
        XmlElement element = document.CreateElement("Label");
        element.SetAttribute("partId", node.ID);
        element.SetAttribute("name", node.Name);
        List<string> labelValues = new List<string>();
        foreach (string labelName in definedLabels) {
          // Every defined label is listed for every part, in the order GetAllLabelNames returned
          // them; for labels Color and Size with values Red and Large the attribute becomes
          // "Color:Red;Size:Large".
          labelValues.Add(String.Format("{0}:{1}", labelName, node.Part.Details.Labels.GetByLabelName(labelName)));
        }
        element.SetAttribute("labels", String.Join(";", labelValues.ToArray()));
        root.AppendChild(element);
      }
      document.AppendChild(root);
      // The XML is serialized into memory, rewound to the start and then copied as one block into
      // the package entry.
      using (MemoryStream stream = new MemoryStream()) {
        document.Save(stream);
        stream.Position = 0;
        OStream os = output.NewFile("Metadata\\labels.xml");
        byte[] data = new byte[stream.Length];
        stream.Read(data, 0, (int)stream.Length);
        os.Write(data, (int)stream.Length);
        os.Close();
      }
    }

    /// <summary>
    /// Writes Metadata\tasks.xml with one Task element per task, holding its steps as Step
    /// children, and each step lists its part IDs separated by commas.
    /// </summary>
    private static void SaveTasks(IKnowledgeObjectContext context, ZipfileFolder output) {
      XmlDocument document = new XmlDocument();
      XmlElement root = document.CreateElement("Tasks");
      ICollection tasks = context.ActiveConfiguration.TaskDataManager.Tasks.Values;
      ArrayList sortedTasks = new ArrayList(tasks);
      // ArrayList.Sort orders the tasks by their own IComparable implementation, so the task order
      // in the file follows that comparison and not the dictionary order.
      sortedTasks.Sort();
      foreach (ITask task in sortedTasks) {
        XmlElement taskNode = document.CreateElement("Task");
        taskNode.SetAttribute("name", task.Name);
        taskNode.SetAttribute("description", task.Description);
        taskNode.SetAttribute("id", task.ID);
        foreach (ITaskStep step in task.StepList) {
          XmlElement stepNode = document.CreateElement("Step");
          stepNode.SetAttribute("type", step.StepType);
          // A new GUID is made for each step on every export, so the step IDs differ between two
          // exports of the same data.
          stepNode.SetAttribute("id", Guid.NewGuid().ToString());
          stepNode.SetAttribute("name", step.Name);
          stepNode.SetAttribute("description", step.Instruction);
          List<string> stepPartIds = new List<string>();
          foreach (string partId in step.Parts.Keys) {
            stepPartIds.Add(partId);
          }
          stepNode.SetAttribute("parts", String.Join(",", stepPartIds.ToArray()));
          // Only InputQuestionStep steps get a question attribute.
          if (step is InputQuestionStep) {
            stepNode.SetAttribute("question", (step as InputQuestionStep).Question);
          }
          if (step.StartAction != null) {
            // StartAction is treated as an ActionCollection, and only the first message box action
            // found is written, as the warning attribute.
            foreach (MessageBoxAction action in (step.StartAction as ActionCollection).EnumerateTaskActions<MessageBoxAction>()) {
              stepNode.SetAttribute("warning", action.Message);
              break;
            }
          }
          taskNode.AppendChild(stepNode);
        }
        root.AppendChild(taskNode);
      }

      document.AppendChild(root);
      using (MemoryStream stream = new MemoryStream()) {
        document.Save(stream);
        stream.Position = 0;
        OStream os = output.NewFile("Metadata\\tasks.xml");
        byte[] data = new byte[stream.Length];
        stream.Read(data, 0, (int)stream.Length);
        os.Write(data, (int)stream.Length);
        os.Close();
      }
    }

    /// <summary>
    /// Source package folders whose files are copied as they are; each entry keeps its relative
    /// path, so a file listed under AR/Resources/ lands at the same path in the export.
    /// </summary>
    private static readonly List<string> DirectoriesToCopy = new List<string>() { "AR/", "AR/Resources/" };

    /// <summary>
    /// Opens each listed file in the source package and streams it into a new entry with the same
    /// path; the entry is closed even if the copy throws.
    /// </summary>
    private static void CopyARData(IFileFinder sourceFinder, ZipfileFolder output) {
      int bytesRead = 0;
      foreach (string directory in DirectoriesToCopy) {
        foreach (string fileName in sourceFinder.Folder.Files(directory)) {
          string nextFile = directory + fileName;
          using (Stream s = sourceFinder.GetStream(nextFile, ref bytesRead)) {
            OStream os = output.NewFile(nextFile);
            try {
              StreamCopy(s, os);
            } finally {
              os.Close();
            }
          }
        }
      }
    }

    private const int StreamBufferSize = 65536;
    /// <summary>
    /// Copies in 64 KiB chunks and stops after a Read that returns 0, the end of the input stream.
    /// </summary>
    private static void StreamCopy(Stream input, OStream output) {
      Precondition.ArgumentNotNull(input, "input");
      Precondition.ArgumentNotNull(output, "output");

      byte[] buffer = new byte[StreamBufferSize];
      int read;
      do {
        read = input.Read(buffer, 0, buffer.Length);
        // A negative count from Read fails this check and stops the copy.
        Invariant.Check(read >= 0, "Invalid return value from Stream.Read.");
        output.Write(buffer, read);
      } while (read > 0);
    }

    /// <summary>
    /// Raises UpdateStatusBar on the hub with a null sender; passing an empty string clears the
    /// text, as Export's finally block does.
    /// </summary>
    private static void SetStatusBarText(EventHub hub, string text) {
      hub.Events[typeof(UpdateStatusBar)].Invoke(
        null,
        new UpdateStatusBar.Arguments(
          new UpdateStatusBar.Arguments.Values(text)
        )
      );
    }

    /// <summary>
    /// Raises ChangeMouseCursor on the hub in the same way, with a null sender.
    /// </summary>
    private static void SetMouseCursor(EventHub hub, Cursor cursor) {
      hub.Events[typeof(ChangeMouseCursor)].Invoke(
        null,
          new ChangeMouseCursor.Arguments(
          new ChangeMouseCursor.Arguments.Values(cursor)
          )
        );
    }
  }
}
