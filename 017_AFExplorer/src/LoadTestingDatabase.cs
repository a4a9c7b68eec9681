/*
 * Developer helpers built around a database named "SampleDatabase". LoadDatabaseTim1 creates that
 * database on the given or default system if it is absent, and makes sure Element0 and Element1
 * exist. Any of those elements that has no attributes gets A0, A1 and A_extra_ followed by its
 * index. LoadDatabaseTim2 runs only while Shift and Ctrl are both held: it finds the database
 * through FindDatabase, collects the version of each top-level element, and shows them in a
 * version compare dialog. Both methods catch and ignore every exception.
 */
using System;
using System.Collections.Generic;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.UI;
using System.Windows.Forms;
using System.Globalization;


namespace AFExplorer
{
    static internal class LoadTestingDatabase
    {
        /// <summary>
        /// A null name returns null without touching any system. Otherwise the name is looked up on
        /// the default system, and the result is null when there is no default system or no match.
        /// </summary>
        static internal AFDatabase FindDatabase(string name)
        {
            if (name == null)
                return null;

            AFDatabase db = null;

            PISystems piSystems = new PISystems();
            if (piSystems != null)
            {
                PISystem sys = piSystems.DefaultPISystem;
                if (sys != null && sys.Databases != null)
                {
                    db = sys.Databases[name];
                }
            }

            return db;
        }

        static internal void LoadDatabaseTim1(AFDatabase database)
        {
            try
            {
                PISystem system = null;
                // A passed database only selects the system; the variable is then replaced with
                // SampleDatabase on that system.
                if (database != null)
                {
                    system = database.PISystem;
                }
                else
                {
                    system = new PISystems().DefaultPISystem;
                }

                if (system != null)
                {
                    database = system.Databases["SampleDatabase"];
                    if (database == null)
                    {
                        // Re-reads through the indexer after adding, so the variable holds the
                        // collection's entry.
                        system.Databases.Add("SampleDatabase");
                        database = system.Databases["SampleDatabase"];
                    }

                    if (database != null)
                    {
                        AFElement element = null;
                        for (int i = 0; i < 2; i++)
                        {
                            // With i = 0 and 1, this gives Element0 and Element1, using the
                            // invariant culture so the names do not depend on locale.
                            string sName = "Element" + i.ToString(CultureInfo.InvariantCulture);
                            element = database.Elements[sName];
                            if (element == null)
                            {
                                database.Elements.Add(sName);
                                element = database.Elements[sName];
                            }

                            if (element != null)
                            {
                                string sElementName = "";
                                AFAttribute att = null;

                                // Populate with an objects
                                if (element.Attributes.Count <= 0)
                                {

                                    // Normal type attributes
                                    for (int j = 0; j < 2; j++)
                                    {
                                        // Reached only for elements with no attributes, so a
                                        // second run leaves populated elements as they are; j = 0
                                        // and 1 give A0 and A1.
                                        sElementName = "A" + j.ToString(CultureInfo.InvariantCulture);
                                        // The try around each attribute keeps one failed lookup or
                                        // add from stopping the next one.
                                        try
                                        {
                                            att = element.Attributes[sElementName];
                                            if (att == null)
                                            {
                                                att = element.Attributes.Add(sElementName);
                                            }
                                        }
                                        catch {}
                                    }

                                    // For example, Element1 gets A_extra_1. This add has no inner
                                    // try, so an exception here ends the load through the outer
                                    // catch.
                                    sElementName = "A_extra_" + i.ToString(CultureInfo.InvariantCulture);
                                    att = element.Attributes[sElementName];
                                    if (att == null)
                                    {
                                        att = element.Attributes.Add(sElementName);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        static internal void LoadDatabaseTim2()
        {
            AFVersionCompareDlg form = null;
            try
            {
                // Both Shift and Ctrl must be held while this runs; otherwise nothing is shown.
                if ((Control.ModifierKeys & Keys.Shift) != 0 && (Control.ModifierKeys & Keys.Control) != 0)
                {
                    form = new AFVersionCompareDlg();

                    AFDatabase database = FindDatabase("SampleDatabase");
                    List<AFVersion> items = new List<AFVersion>();
                    // When the database is missing, the dialog is still shown, but SetCollection
                    // is never called.
                    if (database != null)
                    {
                        // Only top-level elements are visited, and any element with a null version
                        // is skipped.
                        foreach (AFElement element in database.Elements)
                        {
                            IAFVersionable ier = element;
                            if (ier != null)
                            {
                                AFVersion ver = ier.Version;
                                if (ver != null)
                                {
                                    items.Add(ver);
                                }
                            }
                        }

                        form.SetCollection(items);
                    }
                    // The owner is the active form, which can be null when no form of the
                    // application is active.
                    form.ShowDialog(Form.ActiveForm);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // The dialog is disposed in finally, whether it closed normally or an error was
                // caught.
                if (form != null)
                {
                    form.Dispose();
                    form = null;
                }
            }
        }
    }
}
