/*
 * Creates one AF element and its attributes from an XML node, either at the top of an AF database
 * or beneath a given parent. It hands back the element that the node's child AFElement nodes
 * belong under. The Element class only stores a node, database, system, child list and parent. The
 * work is in createElements, which reads its inputs from its parameters and returns the child
 * nodes through its ref argument. Each call writes to the server by applying and checking in
 * changes, so a caller can walk an XML tree node by node, passing each returned element as the
 * next parent.
 */
namespace OSIsoft.Sql.Ui
{
    using System;
    using System.Linq;
    using OSIsoft.AF;
    using OSIsoft.AF.Asset;
    using System.Xml;
    using OSIsoft.AF.Time;
    using System.Diagnostics;
    using OSIsoft.AF.UnitsOfMeasure;
    using OSIsoft.AF.Data;
    using OSIsoft.AF.EventFrame;

    class Element
    {
        public XmlNode theNode;
        public AFDatabase AFDatabase;
        public PISystem AFSystem;
        public XmlNodeList elementList;
        public AFElement ElementParent;

        /// <summary>
        /// Stores the XML node, database, PI System, child node list and parent element in the
        /// matching public fields.
        /// </summary>
        public Element(XmlNode node, AFDatabase database, PISystem system, XmlNodeList list, AFElement element)
        {
            this.theNode = node;
            this.AFDatabase = database;
            this.AFSystem = system;
            this.elementList = list;
            this.ElementParent = element;
        }

        /// <summary>
        /// Returns the element that the nodes in kidsList belong under: the new or existing element
        /// when the node has AFElement children, otherwise myElementParent unchanged. A null parent
        /// means the node is a top-level database element. Name is always read. When a new element
        /// is created, the Description, Comment, EffectiveDate, ObsoleteDate and DefaultAttribute
        /// children must also exist, though they may be empty. Their InnerText is read without a
        /// null check, so a missing child throws NullReferenceException.
        /// </summary>
        public AFElement createElements(XmlNode element, AFDatabase myAFDB, PISystem myAFSystem, ref XmlNodeList kidsList, AFElement myElementParent)
        {
            // Kept so that the caller's own parent can be handed back when the node has no child
            // elements.
            AFElement localParentElement = myElementParent;
            // Filled before any early return, so the caller always receives the node's child
            // AFElement nodes, even when the element already exists.
            kidsList = element.SelectNodes("AFElement");
            // The create branch runs when the name is non-empty and either a parent is given or no
            // top-level element of that name exists yet. An existing top-level name falls through
            // to the else branch, which only looks the element up.
            if (element.SelectSingleNode("Name").InnerText.Length > 0
                && (myElementParent != null || !myAFDB.Elements.Contains(element.SelectSingleNode("Name").InnerText)))
            {
                if (myElementParent == null)
                {
                    myElementParent = myAFDB.Elements.Add(element.SelectSingleNode("Name").InnerText);
                }
                else
                {
                    // check if the element already exists under the parent element
                    bool parentElementCheck = myElementParent.Elements.Contains(element.SelectSingleNode("Name").InnerText);
                    // An existing child is reused as it is: its description and attributes are not
                    // touched, and the early return skips the ApplyChanges and CheckIn calls at
                    // the end.
                    if (parentElementCheck)
                    {
                        myElementParent = myElementParent.Elements[element.SelectSingleNode("Name").InnerText];
                        // With child nodes, the existing element is returned so they nest under
                        // it; without any, the original parent is returned.
                        if (kidsList.Count == 0)
                        {
                            myElementParent = localParentElement;
                        }
                        return myElementParent;
                    }
                    else
                    {
                        myElementParent = myElementParent.Elements.Add(element.SelectSingleNode("Name").InnerText);
                    }
                }


                // Assigning Element Description
                if (element.SelectSingleNode("Description").InnerText.Length > 0)
                {
                    myElementParent.Description = element.SelectSingleNode("Description").InnerText;
                }
                // Comment
                if (element.SelectSingleNode("Comment").InnerText.Length > 0)
                {
                    myElementParent.Version.Comment = element.SelectSingleNode("Comment").InnerText;
                }
                // EffectiveDate
                if (element.SelectSingleNode("EffectiveDate").InnerText.Length > 0)
                {
                    myElementParent.Version.SetEffectiveDate(element.SelectSingleNode("EffectiveDate").InnerText);
                }
                // ObsoleteDate
                if (element.SelectSingleNode("ObsoleteDate").InnerText.Length > 0)
                {
                    myElementParent.Version.SetObsoleteDate(element.SelectSingleNode("ObsoleteDate").InnerText);
                }


                // Only the first AFAttribute node is tested here; if it exists and has text, every
                // AFAttribute node is then processed.
                if (element.SelectSingleNode("AFAttribute") != null 
                    && element.InnerXml.Contains("AFAttribute") 
                    && element.SelectSingleNode("AFAttribute").InnerText.Length > 0)
                {
                    XmlNodeList AFAttributes = element.SelectNodes("AFAttribute");
                    foreach (XmlNode currentAttribute in AFAttributes)
                    {
                        // Attributes whose node is empty, whose name is empty, or whose name
                        // already exists on the element are skipped, so a rerun adds only new
                        // attributes. Each attribute node must have Name, Description,
                        // IsConfigurationItem, DefaultUOM, Type, TypeQualifier, Value and
                        // DataReference children; Status, Timestamp and ConfigString may be
                        // absent.
                        if (currentAttribute.InnerText.Length > 0 
                            && currentAttribute.SelectSingleNode("Name").InnerText.Length > 0
                            && !myElementParent.Attributes.Contains(currentAttribute.SelectSingleNode("Name").InnerText))
                        {                               

                            // Assingning Element's Attribute Name
                            AFAttribute currentAFAttribute = myElementParent.Attributes.Add(currentAttribute.SelectSingleNode("Name").InnerText);

                            // Assingning Element's Attribute Description
                            if (currentAttribute.SelectSingleNode("Description").InnerText.Length > 0)
                            {
                                currentAFAttribute.Description = currentAttribute.SelectSingleNode("Description").InnerText;
                            }
                            // Assingning Element's Attribute IsConfigurationItem property
                            if (currentAttribute.SelectSingleNode("IsConfigurationItem").InnerText.Length > 0)
                            {
                                // Convert.ToBoolean accepts "True" or "False" in any letter case
                                // and throws FormatException on any other text.
                                currentAFAttribute.IsConfigurationItem = Convert.ToBoolean(currentAttribute.SelectSingleNode("IsConfigurationItem").InnerText);
                            }
                            // Assingning Element's Attribute DefaultUOM
                            if (currentAttribute.SelectSingleNode("DefaultUOM").InnerText.Length > 0)
                            {
                                // The unit is looked up by name in the UOM database of the
                                // attribute's PI System, not in the AF database.
                                currentAFAttribute.DefaultUOM = currentAFAttribute.PISystem.UOMDatabase.UOMs[currentAttribute.SelectSingleNode("DefaultUOM").InnerText];//AF 2.8 CR: UOM is here and not in AFDatabase
                            }
                            // Assingning Element's Attribute Type
                            if (currentAttribute.SelectSingleNode("Type").InnerText.Length > 0)
                            {
                                // handle for string, DateTime
                                string currentAttributeType = currentAttribute.SelectSingleNode("Type").InnerText;

                                Type myType;
                                // Type names are given without the System namespace. For example,
                                // "Int32" resolves through Type.GetType("System.Int32") to int. A
                                // name that matches no System type, such as "Foo", yields null and
                                // falls back to string.
                                switch (currentAttributeType)
                                {
                                    case "String":
                                        myType = typeof(string);
                                        break;
                                    case "DateTime":
                                        myType = typeof(DateTime);
                                        break;
                                    case "Single":
                                        myType = typeof(Single);
                                        break;
                                    default:
                                        myType = Type.GetType("System." + currentAttributeType) ?? typeof(string);
                                        break;
                                }

                                currentAFAttribute.Type = myType;
                            }
                            // Assingning Element's Attribute TypeQualifier
                            if (currentAttribute.SelectSingleNode("TypeQualifier").InnerText.Length > 0)
                            {
                                currentAFAttribute.TypeQualifier = currentAttribute.SelectSingleNode("TypeQualifier").InnerText;
                            }

                            // Assingning Element's Attribute Value property
                            // If Value is date time convert it to utc time
                            if (currentAttribute.SelectSingleNode("Value").InnerText.Length > 0)
                            {
                                // Value is set after Type, so a DateTime attribute has its text
                                // parsed by AFTime and stored as a UTC DateTime; every other type
                                // receives the raw text.
                                if (currentAFAttribute.Type == typeof(DateTime))
                                {
                                    DateTime myTempDateTime = new AFTime(currentAttribute.SelectSingleNode("Value").InnerText).UtcTime;

                                    currentAFAttribute.SetValue(new AFValue(myTempDateTime));
                                    currentAFAttribute.GetValue();
                                }
                                else
                                {
                                    currentAFAttribute.SetValue(new AFValue(currentAttribute.SelectSingleNode("Value").InnerText));
                                }
                            }
                            // status
                            if (currentAttribute.SelectSingleNode("Status") != null && currentAttribute.SelectSingleNode("Status").InnerText.Length > 0)
                            {
                                // Status is applied to the value just written: the value is read
                                // back, its status is replaced by the AFValueStatus member named
                                // in the XML, and it is written again. Enum.Parse throws on a name
                                // that is not a member.
                                AFValue statusValue = currentAFAttribute.GetValue();
                                statusValue.Status = (AFValueStatus)Enum.Parse(typeof(AFValueStatus), currentAttribute.SelectSingleNode("Status").InnerText);
                                currentAFAttribute.SetValue(statusValue);

                            }

                            AFValue myValue = currentAFAttribute.GetValue();

                            // Timestamp
                            if (currentAttribute.SelectSingleNode("Timestamp") != null && currentAttribute.SelectSingleNode("Timestamp").InnerText.Length > 0)
                            {
                                currentAFAttribute.GetValue().Timestamp = new AFTime(currentAttribute.SelectSingleNode("Timestamp").InnerText);
                            }

                            // Assingning Element's Attribute DataReferencePlugIn
                            if (currentAttribute.SelectSingleNode("DataReference").InnerText.Length > 0)
                            {
                                // The data reference plug-in is looked up by name in the PI System
                                // passed in, not through the attribute.
                                currentAFAttribute.DataReferencePlugIn = myAFSystem.DataReferencePlugIns[currentAttribute.SelectSingleNode("DataReference").InnerText];
                            }
                            // ConfigString 
                            if (currentAttribute.SelectSingleNode("ConfigString") != null && currentAttribute.SelectSingleNode("ConfigString").InnerText.Length > 0)
                            {
                                // The text is prefixed with a server placeholder, so "tag1"
                                // becomes \\%Server%\tag1.
                                currentAFAttribute.ConfigString = @"\\%Server%\" + currentAttribute.SelectSingleNode("ConfigString").InnerText;
                            }
                        }
                    }
                }


                // Assigning Element DefaultAttribute
                if (element.SelectSingleNode("DefaultAttribute").InnerText.Length > 0)
                {
                    // Resolved by name among the element's attributes, so this must run after the
                    // attribute loop has added them.
                    myElementParent.DefaultAttribute = myElementParent.Attributes[element.SelectSingleNode("DefaultAttribute").InnerText];
                }

                // Trace the name of create element
                Trace.WriteLine("Element <" + myElementParent.Name + "> created.");
            }
            else
            {
                // Reached for an empty name or an existing top-level element; the element is
                // looked up so that its child nodes can be attached beneath it.
                myElementParent = myAFDB.Elements[element.SelectSingleNode("Name").InnerText];
            }

            // With no child nodes, the caller's parent is returned, so the caller's sibling nodes
            // land under the same parent; for a top-level leaf this is null.
            if (kidsList.Count == 0)
            {
                myElementParent = localParentElement;
            }

            // Applies and checks in whichever element is being returned, which for a leaf is the
            // caller's parent rather than the element just created; this step is skipped only when
            // that element is null.
            if (myElementParent != null)
            {
                myElementParent.ApplyChanges();
                myElementParent.CheckIn();
            }

            // The database is applied and checked in on every path that reaches this point,
            // including the lookup branch.
            myAFDB.ApplyChanges();
            myAFDB.CheckIn();
            return myElementParent;


        }


    }
}
