/*
 * Reads an XML description of an AF structure and creates it in a database on a named PI system.
 * startSimulation loads the file from the Extensions folder beside the executable, finds the
 * system and the database named on the root "AF" node, and checks any override times. It then
 * handles the AFElementCategory, AFElementTemplate, AFElement and AFEventFrame nodes in that
 * order, so that later items can look up earlier ones by name. Every step reports progress into
 * the tbReport of the GenerateEventFrames pane passed in. Any exception ends the run and is
 * returned through the out parameter; items already checked in stay on the server.
 */
using System;
using System.Linq;
using OSIsoft.AF;
using OSIsoft.AF.PI;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UnitsOfMeasure;
using System.Xml;
using System.IO;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using System.Windows.Forms;
using System.Windows.Controls;

namespace OSIsoft.Sql.Ui
{
  public class Simulation
  {
    /// <summary>
    /// The four fields hold the constructor arguments and are read back by the caller when it
    /// invokes startSimulation.
    /// </summary>
    public string fileName;
    public string serverName;
    public string rootStartTime;
    public string rootEndTime;

    public Simulation(string providedFileName, string providedServerName, string providedStartTime, string providedEndTime)
    {
      fileName = providedFileName;
      serverName = providedServerName;
      rootStartTime = providedStartTime;
      rootEndTime = providedEndTime;
    }

    /// <summary>
    /// This overload leaves both times null, and startSimulation then skips the time checks.
    /// </summary>
    public Simulation(string providedFileName, string providedServerName)
    {
      fileName = providedFileName;
      serverName = providedServerName;
    }

    /// <summary>
    /// Each named child that is read below (Name, Description, Type and so on) has to be present,
    /// even if it is empty. SelectSingleNode returns null for a missing node, and reading InnerText
    /// then throws, which the outer catch turns into the reported exception.
    /// </summary>
    public void startSimulation(string filename, string serverName, string overrideStartTime, string overrideEndTime, GenerateEventFrames generateEventFrames, out Exception exception)
    {
      exception = null;

      try
      {
        PISystems mySystemsCollection = new PISystems();
        AFElementTemplate pae;
        AFAttributeTemplate myAttributeTemplate;

        XmlDocument doc = new XmlDocument();
        // With no resolver, external resources referenced by the XML document are not fetched
        // while it loads.
        doc.XmlResolver = null;

        // update the UI
        generateEventFrames.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, (UpdateTheUI)delegate()
        {
          generateEventFrames.tbReport.Text += string.Format("\r\nInitializing...");
          generateEventFrames.tbReport.ScrollToEnd();
        });
              
        // The path is built the same way in the check, in the load and in the error message, so
        // the message shows exactly which file was looked for.
        if (File.Exists(Path.GetDirectoryName(Application.ExecutablePath) + "\\Extensions\\" + filename))
        {
          doc.Load(Path.GetDirectoryName(Application.ExecutablePath) + "\\Extensions\\" + filename);
        }
        else
        {
          throw new System.Exception(string.Format("\r\nThe provided XML file <{0}> does not exist!", Path.GetDirectoryName(Application.ExecutablePath) + "\\Extensions\\" + filename));
        }

        XmlNode rootNode = doc.SelectSingleNode("AF");
        PISystem mySystem = mySystemsCollection[serverName];
        // If the lookup yields null, the failure is thrown as a message, and the catch below
        // returns it to the UI.
        if (mySystem == null)
        {
          throw new System.Exception(string.Format("\r\nThe system {0} does not exist!", serverName));
        }

        AFDatabase myAFDatabase = mySystem.Databases[rootNode.Attributes["Database"].Value];
        if (myAFDatabase == null)
        {
          throw new System.Exception(string.Format("\r\nThe database {0} does not exist!", rootNode.Attributes["Database"].Value));
        }

        // check validity of provided times
        if (overrideStartTime != null)
        {
          // Each time string is parsed into an AFTime only to test it; a FormatException is
          // replaced by a message that names the bad value.
          try
          {
            AFTime startTime = new AFTime(overrideStartTime);
          }
          catch (System.FormatException)
          {
            throw new System.Exception(string.Format("\r\nThe provided start time: {0} is invalid!", overrideStartTime));
          }
        }

        if (overrideEndTime != null)
        {
          try
          {
            AFTime endTime = new AFTime(overrideEndTime);
          }
          catch (System.FormatException)
          {
            throw new System.Exception(string.Format("\r\nThe provided end time: {0} is invalid!", overrideEndTime));
          }            
        }

        // The node lists are selected up front, and their processing order matters: templates can
        // reference categories and base templates by name, and elements and event frames can use
        // the templates.
        XmlNodeList categoryList = rootNode.SelectNodes("AFElementCategory");

        XmlNodeList elementTemplateList = rootNode.SelectNodes("AFElementTemplate");

        XmlNodeList elementList = rootNode.SelectNodes("AFElement");

        XmlNodeList eventFrameList = rootNode.SelectNodes("AFEventFrame");

        foreach (XmlNode category in categoryList)
        {            
          // A category is created only when its Name has content and is not already in the
          // database; all other cases fall into the "already exists" report.
          if (category.SelectSingleNode("Name").HasChildNodes && !myAFDatabase.ElementCategories.Contains(category.SelectSingleNode("Name").InnerText))
          {
            AFCategory myAFCategory = new AFCategory();

            if (category.SelectSingleNode("Name").InnerText.Length != 0)
            {
              myAFCategory.Name = category.SelectSingleNode("Name").InnerText;

              if (category.SelectSingleNode("Description").InnerText.Length != 0)
              {
                myAFCategory.Description = category.SelectSingleNode("Description").InnerText;
              }

              // The category is added to the database before ApplyChanges and CheckIn commit it to
              // the server.
              myAFDatabase.ElementCategories.Add(myAFCategory);                          
              myAFCategory.ApplyChanges();
              myAFCategory.CheckIn();

              generateEventFrames.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, (UpdateTheUI)delegate()
              {
                generateEventFrames.tbReport.Text += string.Format("\r\nCategory <{0}> created.", myAFCategory.Name);
                generateEventFrames.tbReport.ScrollToEnd();
              });
            }
          }
          else
          {
            generateEventFrames.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, (UpdateTheUI)delegate()
            {
              generateEventFrames.tbReport.Text += string.Format("\r\nThe category <{0}> already exists.", category.SelectSingleNode("Name").InnerText);
              generateEventFrames.tbReport.ScrollToEnd();
            });   
          }
        }

        foreach (XmlNode template in elementTemplateList)
        {
          // A template whose name already exists is left untouched, including its attribute
          // templates; only new templates are built from the XML.
          if (template.SelectSingleNode("Name").InnerText.Length != 0 && (!myAFDatabase.ElementTemplates.Contains(template.SelectSingleNode("Name").InnerText)))
          {
            pae = new AFElementTemplate();

            pae.Name = template.SelectSingleNode("Name").InnerText;
            
            if (template.SelectSingleNode("Description").InnerText.Length != 0)
            {
              pae.Description = template.SelectSingleNode("Description").InnerText;
            }

            if (template.SelectSingleNode("BaseTemplate").InnerText.Length != 0)
            {
              // The base template is looked up by name in the database, so it must be created by
              // an earlier node or exist already.
              pae.BaseTemplate = myAFDatabase.ElementTemplates[template.SelectSingleNode("BaseTemplate").InnerText];
            }

            if (template.SelectSingleNode("Type").InnerText.Length != 0)
            {
                // The parse ignores case, so "element" is accepted. Text that matches no
                // AFElementType value throws and ends the run.
                pae.Type = (AFElementType)Enum.Parse(typeof(AFElementType), template.SelectSingleNode("Type").InnerText, true);
            }

            if (template.SelectSingleNode("InstanceType").InnerText.Length != 0)
            {
              string instanceTypeName = template.SelectSingleNode("InstanceType").InnerText;
              // The AF assembly is searched for a type whose short name matches the text, or the
              // text with "AF" added, or whose full name matches. FirstOrDefault takes the first
              // hit in GetTypes order. For example, "EventFrame" matches AFEventFrame through the
              // prefix unless a type named exactly EventFrame comes first.
              Type instanceType = typeof(AFElement).Assembly.GetTypes().FirstOrDefault(t => t.Name.Equals(instanceTypeName, StringComparison.OrdinalIgnoreCase) || t.Name.Equals("AF" + instanceTypeName, StringComparison.OrdinalIgnoreCase) || t.FullName == instanceTypeName);
              // When no type matches, the instance type becomes AFEventFrame.
              pae.InstanceType = instanceType ?? typeof(AFEventFrame);
            }

            if (template.SelectSingleNode("AllowElementToExtend").InnerText.Length != 0)
            {
              // Convert.ToBoolean accepts "true" or "false" in any case; other text throws
              // FormatException.
              pae.AllowElementToExtend = Convert.ToBoolean(template.SelectSingleNode("AllowElementToExtend").InnerText);
            }

            if (template.SelectSingleNode("DefaultInputPort").InnerText.Length != 0)
            {
              // Ports.Add returns the new port, which then becomes the default; each of the three
              // defaults gets its own port.
              pae.DefaultInputPort = pae.Ports.Add(template.SelectSingleNode("DefaultInputPort").InnerText);
            }

            if (template.SelectSingleNode("DefaultOutputPort").InnerText.Length != 0)
            {
              pae.DefaultOutputPort = pae.Ports.Add(template.SelectSingleNode("DefaultOutputPort").InnerText);
            }

            if (template.SelectSingleNode("DefaultUndirectedPort").InnerText.Length != 0)
            {
              pae.DefaultUndirectedPort = pae.Ports.Add(template.SelectSingleNode("DefaultUndirectedPort").InnerText);
            }
                        
            if (template.SelectSingleNode("AFElementCategoryRef").InnerText.Length != 0)
            {
              // Only one category reference is read per template, and the category is looked up by
              // name in the database.
              pae.Categories.Add(myAFDatabase.ElementCategories[template.SelectSingleNode("AFElementCategoryRef").InnerText]);
            }

            // Attribute templates are processed only when an AFAttributeTemplate is the last child
            // of the template node and the first one has content, so in the XML they must come
            // after all the other children.
            if (template.LastChild.LocalName == "AFAttributeTemplate")
            {
              if (template.SelectSingleNode("AFAttributeTemplate").InnerText.Length != 0)
              {
                XmlNodeList attributeTemplateList = template.SelectNodes("AFAttributeTemplate");

                foreach (XmlNode attributeTemplate in attributeTemplateList)
                {
                  // Attribute templates with an empty name, or a name already added to this
                  // template (for example a repeated entry in the XML), are skipped and reported
                  // as existing.
                  if (attributeTemplate.SelectSingleNode("Name").InnerText.Length != 0 && (!pae.AttributeTemplates.Contains(attributeTemplate.SelectSingleNode("Name").InnerText)))
                  {
                    myAttributeTemplate = pae.AttributeTemplates.Add(attributeTemplate.SelectSingleNode("Name").InnerText);

                    if (attributeTemplate.SelectSingleNode("Description").InnerText.Length != 0)
                    {
                      myAttributeTemplate.Description = attributeTemplate.SelectSingleNode("Description").InnerText;
                    }

                    if (attributeTemplate.SelectSingleNode("IsConfigurationItem").InnerText.Length != 0)
                    {
                      myAttributeTemplate.IsConfigurationItem = System.Convert.ToBoolean(attributeTemplate.SelectSingleNode("IsConfigurationItem").InnerText);
                    }

                    if (attributeTemplate.SelectSingleNode("IsIndexed").InnerText.Length != 0)
                    {
                      myAttributeTemplate.IsIndexed = System.Convert.ToBoolean(attributeTemplate.SelectSingleNode("IsIndexed").InnerText);
                    }

                    if (attributeTemplate.SelectSingleNode("DefaultUOM").InnerText.Length != 0)
                    {
                      // The unit of measure is resolved by name in the UOM database of the
                      // template's PI system.
                      myAttributeTemplate.DefaultUOM = myAttributeTemplate.PISystem.UOMDatabase.UOMs[attributeTemplate.SelectSingleNode("DefaultUOM").InnerText];
                    }

                    if (attributeTemplate.SelectSingleNode("Type").InnerText.Length != 0)
                    {
                      switch (attributeTemplate.SelectSingleNode("Type").InnerText)
                      {
                        case "String":
                          myAttributeTemplate.Type = typeof(String);                         
                          break;

                        case "DateTime":
                          myAttributeTemplate.Type = typeof(DateTime);
                          break;

                        case "Single":
                          myAttributeTemplate.Type = typeof(Single);
                          break;

                        default:
                          // Other type names get a "System." prefix, so "Int32" becomes
                          // System.Int32 and "Double" becomes System.Double; a name that does not
                          // resolve falls back to String.
                          myAttributeTemplate.Type = Type.GetType("System." + attributeTemplate.SelectSingleNode("Type").InnerText) ?? typeof(String);
                          break;
                      }
                    }

                    if (attributeTemplate.SelectSingleNode("TypeQualifier").InnerText.Length != 0)
                    {
                      myAttributeTemplate.TypeQualifier = attributeTemplate.SelectSingleNode("TypeQualifier").InnerText;
                    }

                    if (attributeTemplate.SelectSingleNode("DataReference").InnerText.Length != 0)
                    {
                      // The data reference plug-in is looked up by name on the PI system found
                      // earlier.
                      myAttributeTemplate.DataReferencePlugIn = mySystem.DataReferencePlugIns[attributeTemplate.SelectSingleNode("DataReference").InnerText];
                    }

                    if (attributeTemplate.SelectSingleNode("ConfigString").InnerText.Length != 0)
                    {
                      myAttributeTemplate.ConfigString = attributeTemplate.SelectSingleNode("ConfigString").InnerText;
                    }

                    // Dispatcher.Invoke blocks until the UI thread has run the delegate. That is
                    // why the shared variables myAttributeTemplate and pae captured here still
                    // hold the current item when the message is built.
                    generateEventFrames.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, (UpdateTheUI)delegate()
                    {
                      generateEventFrames.tbReport.Text += string.Format("\r\nAttribute Template <{0}> created in element template <{1}>.", myAttributeTemplate.Name, pae.Name);
                      generateEventFrames.tbReport.ScrollToEnd();
                    }); 
                  }
                  else
                  {
                    generateEventFrames.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, (UpdateTheUI)delegate()
                    {
                      generateEventFrames.tbReport.Text += string.Format("\r\nThe attribute template <{0}> already exists.", attributeTemplate.SelectSingleNode("Name").InnerText);
                      generateEventFrames.tbReport.ScrollToEnd();
                    });  
                  }
                }
              }
            }

            // This runs after the attribute templates are added, because the default attribute is
            // looked up among them by name.
            if (template.SelectSingleNode("DefaultAttribute").InnerText.Length != 0)
            {
              pae.DefaultAttribute = pae.AttributeTemplates[template.SelectSingleNode("DefaultAttribute").InnerText];
            }

            // The template is added to the database first; ApplyChanges and CheckIn then commit
            // it, together with its attribute templates and ports.
            myAFDatabase.ElementTemplates.Add(pae);
            pae.ApplyChanges();
            pae.CheckIn();            
            generateEventFrames.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, (UpdateTheUI)delegate()
            {
              generateEventFrames.tbReport.Text += string.Format("\r\nElement Template <{0}> created.", pae.Name);
              generateEventFrames.tbReport.ScrollToEnd();
            }); 
          }
          else
          {
            generateEventFrames.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, (UpdateTheUI)delegate()
            {
              generateEventFrames.tbReport.Text += string.Format("\r\nThe element template <{0}> already exists.", template.SelectSingleNode("Name").InnerText);
              generateEventFrames.tbReport.ScrollToEnd();
            });  
          }
        }

        foreach (XmlNode element in elementList)
        {
          // Element and its createElements method turn each AFElement node into an AFElement; the
          // returned element becomes the parent passed to the Element objects built in the next
          // loop level.
          Element eoe = new Element(element, myAFDatabase, mySystem, elementList, null);

          AFElement eEP = eoe.createElements(eoe.theNode, eoe.AFDatabase, eoe.AFSystem, ref eoe.elementList, eoe.ElementParent);

          // createElements takes the list by ref and may replace it. When the list comes back
          // non-empty, each of its nodes is processed with eEP as the parent, and these loops
          // follow that nesting three levels deep.
          if (eoe.elementList.Count > 0)
          {
            foreach (XmlNode anElement in eoe.elementList)
            {
              Element fef = new Element(anElement, myAFDatabase, mySystem, eoe.elementList, eEP);

              // eEP is reassigned on every pass, so each later node at this level is given the
              // element returned by the previous call as its parent.
              eEP = fef.createElements(fef.theNode, fef.AFDatabase, fef.AFSystem, ref fef.elementList, fef.ElementParent);

              if (fef.elementList.Count > 0)
              {
                foreach (XmlNode anotherElement in fef.elementList)
                {
                  Element gfg = new Element(anotherElement, myAFDatabase, mySystem, fef.elementList, eEP);

                  eEP = gfg.createElements(gfg.theNode, gfg.AFDatabase, gfg.AFSystem, ref gfg.elementList, gfg.ElementParent);
                }
              }
            }
          }
        }

        foreach (XmlNode eventFrame in eventFrameList)
        {
          generateEventFrames.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, (UpdateTheUI)delegate()
          {
            generateEventFrames.tbReport.Text += string.Format("\r\nGenerating Event Frames, please wait...");
            generateEventFrames.tbReport.ScrollToEnd();
          });

          // The override times are handed to EventFrame, and its createEventFrames call receives
          // the fields that the constructor filled in.
          EventFrame eventFrame1 = new EventFrame(eventFrame, myAFDatabase, ref eventFrameList, null, null, overrideStartTime, overrideEndTime);

          AFEventFrame eF = eventFrame1.createEventFrames(eventFrame1.XMLNode, eventFrame1.AFDatabase, ref eventFrame1.eventFrameList, eventFrame1.EventFrameParent, ref eventFrame1.reactorsList, eventFrame1.parentStartTime, eventFrame1.parentStopTime); 
        }

        // "Done!" is written only when every step succeeds; any exception skips to the catch, and
        // the caller then reports the message.
        generateEventFrames.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, (UpdateTheUI)delegate()
        {
          generateEventFrames.tbReport.Text += string.Format("\r\n\r\nDone!");
          generateEventFrames.tbReport.ScrollToEnd();
        });
      }
      catch (Exception e)
      {
        // Every failure, including the messages thrown above, is returned through the out
        // parameter instead of being rethrown to the worker thread.
        exception = e;            
      }
    }

    /// <summary>
    /// An anonymous method can't be passed to Dispatcher.Invoke directly, so each one is cast to
    /// this parameterless delegate type.
    /// </summary>
    private delegate void UpdateTheUI();
  }
}
