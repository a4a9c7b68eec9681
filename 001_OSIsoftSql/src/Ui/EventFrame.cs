/*
 * Generates simulated AF event frames in an AF database from an XML description. createEventFrames
 * runs first for a top-level node, with no parent frame: it creates a series of root frames spaced
 * by random delays and durations. For each root it calls itself once per child AFEventFrame node,
 * with that root as the parent. Each child is assigned a reactor element from a shared reactor
 * list and may get a chain of grandchild frames from createGrandKidsEventFrames. Each frame is
 * applied and checked in as it is made. Once the series has reached its stop time, the frames
 * still open at the end are stretched to AFTime.MaxValue and the database is checked in.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.EventFrame;

namespace OSIsoft.Sql.Ui
{
    class EventFrame
    {
        /// <summary>
        /// XML node for this frame definition, kept from the constructor; createEventFrames reads
        /// its own parameters instead.
        /// </summary>
        public XmlNode XMLNode;
        /// <summary>
        /// Child AFEventFrame nodes of the top-level definition, as given to the constructor.
        /// </summary>
        public XmlNodeList eventFrameList;
        public AFDatabase AFDatabase;
        /// <summary>
        /// Frame under which new frames are created; null means root frames are made.
        /// </summary>
        public AFEventFrame EventFrameParent;
        /// <summary>
        /// Pairs a reactor element name with the time at which its latest assigned frame ends, so
        /// that free reactors can be preferred.
        /// </summary>
        public struct reactor
        {
            public string name;
            public AFTime finishTime;
            public reactor(string n, AFTime t)
            {
                name = n;
                finishTime = t;
            }
            
        }
        /// <summary>
        /// Reactors known to this instance; the generator works on the list passed to it by ref,
        /// not on this field.
        /// </summary>
        public List<reactor> reactorsList = new List<reactor>();
        /// <summary>
        /// Optional start and stop time strings that replace the times read from the XML for the
        /// top-level series.
        /// </summary>
        public string parentStartTime;
        public string parentStopTime;

        public EventFrame(XmlNode eventFnode, AFDatabase database, ref XmlNodeList list, AFEventFrame eventFrame, List<reactor> listOfReactors, string overrideStartTime, string overrideStopTime)
        {
            XMLNode = eventFnode;
            AFDatabase = database;
            eventFrameList = list;
            EventFrameParent = eventFrame;
            reactorsList = listOfReactors;
            parentStartTime = overrideStartTime;
            parentStopTime = overrideStopTime;
        }

        /// <summary>
        /// Returns its myEventFrame argument, so a recursive call hands back the parent it was
        /// given. The top-level call returns null. The local EventFrameParent and the parameters
        /// reactorsList, parentStartTime and parentStopTime hide the same-named fields. Only the
        /// ref arguments and the AF objects carry state between calls.
        /// </summary>
        public AFEventFrame createEventFrames(XmlNode eventFParent, AFDatabase myAFDB, ref XmlNodeList eventFrameKidList, AFEventFrame myEventFrame, ref List<reactor> reactorsList, string parentStartTime, string parentStopTime)
        {
            AFEventFrame EventFrameParent = myEventFrame;
            Int32 BatchID = 0;
            string UnitID = "";

            AFTime start;
            AFTime stop;
            AFTime starttemp;

            starttemp = new AFTime();
            Random rand = new Random();

            TimeSpan delta = new TimeSpan(0, 0, 0);
            TimeSpan duration = new TimeSpan(0, 0, 0);


            Int32 BatchIDIncrement = 0;
            Int32 startingTimeOffset1 = 0;
            Int32 startingTimeOffset2 = 0;
            Int32 durationtimeOffset1 = 0;
            Int32 durationtimeOffset2 = 0;


            if (myEventFrame == null)
            {
                // At the top level the child node list is taken from the XML itself and handed
                // back through ref.
                eventFrameKidList = eventFParent.SelectNodes("AFEventFrame");
            }
            if (eventFParent.SelectSingleNode("Name") != null && eventFParent.SelectSingleNode("Name").InnerText.Length != 0)
            {
                if (myEventFrame != null)
                {
                    // Child branch: the parent's name must parse as an integer batch number, and
                    // it is combined with the unit id to name the child.
                    BatchID = Convert.ToInt32(myEventFrame.Name);
                    UnitID = eventFParent.SelectSingleNode("Name").SelectSingleNode("SimValue").InnerText;
                    TimeSpan durationParentInHours = myEventFrame.EndTime - myEventFrame.StartTime;

                    double startingOffset = Convert.ToDouble(eventFParent.SelectSingleNode("StartTime").SelectSingleNode("SimValue").InnerText);
                    // StartTime and EndTime SimValue are percentages of the parent's length. For
                    // example, with an 8-hour parent and a value of 25, the offset is 2 hours
                    // after the parent's start.
                    double startingOffsetHours = (startingOffset * (durationParentInHours.TotalHours) / 100d);
                    double stoptingOffset = Convert.ToDouble(eventFParent.SelectSingleNode("EndTime").SelectSingleNode("SimValue").InnerText);
                    double stoppingOffsetHours = (stoptingOffset * (durationParentInHours.TotalHours) / 100d);
                    if (startingOffsetHours >= 60)
                    {
                        startingOffsetHours = startingOffsetHours / 60;
                    }
                    start = (AFTime)(Convert.ToDateTime((DateTime)myEventFrame.StartTime).AddHours((double)startingOffsetHours));

                    if (stoppingOffsetHours >= 60)
                    {
                        stoppingOffsetHours = stoppingOffsetHours / 60;
                    }
                    stop = (AFTime)(Convert.ToDateTime((DateTime)myEventFrame.StartTime).AddHours((double)stoppingOffsetHours));
                    // The child's end time is held in starttemp, which is later used for
                    // SetEndTime and as the reactor's busy-until time.
                    starttemp = stop;
                    foreach (string reactor in eventFParent.SelectSingleNode("AFElementRef").SelectSingleNode("SimRange").InnerText.Split(','))
                    {
                        string reactorName = reactor;
                        // List.Find returns default(reactor) when there is no match, and its name
                        // is null, so each name from the comma-separated SimRange is added only
                        // once.
                        if (reactorsList.Find(f => f.name == reactorName).name == null)
                        {
                            EventFrame.reactor tempReactor = new EventFrame.reactor(reactorName, new AFTime());
                            reactorsList.Add(tempReactor);
                        }
                    }
                }
                else
                {
                    // Top-level branch: the first batch number comes from Name/SimStart, and the
                    // series runs from StartTime/SimStart up to MaxStartTime unless override
                    // strings were passed.
                    BatchID = Convert.ToInt32(eventFParent.SelectSingleNode("Name").SelectSingleNode("SimStart").InnerText);
                    if (parentStartTime == null)
                    {
                        start = new AFTime((eventFParent.SelectSingleNode("StartTime").SelectSingleNode("SimStart").InnerText).ToUpper());
                    }
                    else
                    {
                        start = new AFTime(parentStartTime);
                    }

                    if (parentStopTime == null)
                    {
                        stop = new AFTime((eventFParent.SelectSingleNode("MaxStartTime").SelectSingleNode("SimValue").InnerText).ToUpper());
                    }
                    else
                    {
                        stop = new AFTime(parentStopTime);
                    }

  
                    // If any event frame already starts within one day of the start time, nothing
                    // is generated. The caller's kid list is cleared and null is returned.
                    if (AFEventFrame.FindEventFrames(myAFDB, null, AFSearchMode.StartInclusive, start, start.ToString() + " + 1d", "1000", null, null, null, null, true, AFSortField.StartTime, AFSortOrder.Ascending, 0, 10).Count() != 0)
                    {
                        eventFrameKidList = null;
                        return null;
                    }


                    //Extract starting and ending time from offset

                    startingTimeOffset1 = Convert.ToInt32(TimeSpan.Parse((eventFParent.SelectSingleNode("StartTime").SelectSingleNode("SimOffset").SelectSingleNode("SimRange").InnerText).Split(',')[0]).TotalMinutes);
                    // Each SimRange holds two comma-separated TimeSpan strings, which are turned
                    // into whole minutes. For example, "00:30:00,01:00:00" gives 30 and 60, and
                    // rand.Next(30, 60) then picks a value from 30 to 59.
                    startingTimeOffset2 = Convert.ToInt32(TimeSpan.Parse((eventFParent.SelectSingleNode("StartTime").SelectSingleNode("SimOffset").SelectSingleNode("SimRange").InnerText).Split(',')[1]).TotalMinutes);
                    durationtimeOffset1 = Convert.ToInt32(TimeSpan.Parse((eventFParent.SelectSingleNode("Duration").SelectSingleNode("SimRange").InnerText).Split(',')[0]).TotalMinutes);
                    durationtimeOffset2 = Convert.ToInt32(TimeSpan.Parse((eventFParent.SelectSingleNode("Duration").SelectSingleNode("SimRange").InnerText).Split(',')[1]).TotalMinutes);

                    BatchIDIncrement = Convert.ToInt32(eventFParent.SelectSingleNode("Name").SelectSingleNode("SimOffset").InnerText);

                    // A fresh list replaces the caller's list through ref, and the child calls
                    // fill it and share it afterwards.
                    reactorsList = new List<reactor>();

                }
                // For roots the loop repeats until start passes stop. For a child, start is set to
                // stop at the end of the first pass, so each child call makes exactly one frame.
                while (start < stop)
                {
                    string reactor = "";

                    delta = TimeSpan.FromMinutes(rand.Next(startingTimeOffset1, startingTimeOffset2));
                    duration = TimeSpan.FromMinutes(rand.Next(durationtimeOffset1, durationtimeOffset2));
                    if (EventFrameParent == null)
                    {
                        // The root's end is start, taken as local time, plus a random duration.
                        // The next root's start is moved by a separate random delay, so roots can
                        // overlap or leave gaps.
                        starttemp = (AFTime)((Convert.ToDateTime((DateTime)start)).ToLocalTime().Add(duration));
                        myEventFrame = new AFEventFrame(myAFDB, Convert.ToString(BatchID));
                    }
                    else
                    {
                        // A child is added under the frame passed in as parent and named batch
                        // number followed by unit id, for example 1000 and R1 give "1000R1".
                        myEventFrame = myEventFrame.EventFrames.Add(Convert.ToString(BatchID) + UnitID);
                        int tempInt = rand.Next(0, reactorsList.Count);
                        EventFrame.reactor tempReactor = reactorsList[tempInt];
                        // A new random pick is made while the chosen reactor is still busy at this
                        // start and some other reactor is free. If no reactor is free, the busy
                        // one is kept.
                        while (tempReactor.finishTime > start && reactorsList.Exists(r => r.finishTime <= start))
                        {
                            tempInt = rand.Next(0, reactorsList.Count);
                            tempReactor = reactorsList[tempInt];
                        }
                        reactor = tempReactor.name;
                        myEventFrame.PrimaryReferencedElement = myAFDB.Elements[tempReactor.name];
                        // The struct is stored back into the list with this frame's end as its new
                        // busy-until time; changing a copy would not update the list.
                        reactorsList[tempInt] = new EventFrame.reactor(tempReactor.name, starttemp);
                    }
                    myEventFrame.SetStartTime(start);
                    myEventFrame.SetEndTime(starttemp);
                    
                    // Description and Template are applied only when the XML text is not empty.
                    // The template is looked up by name among the element templates.
                    if (eventFParent.SelectSingleNode("Description").InnerText.Length != 0)
                    {
                        myEventFrame.Description = eventFParent.SelectSingleNode("Description").InnerText;
                    }
                    if (eventFParent.SelectSingleNode("Template").InnerText.Length != 0)
                    {
                        myEventFrame.Template = myAFDB.ElementTemplates[eventFParent.SelectSingleNode("Template").InnerText];
                    }

                    // Only attributes named BatchID and Unit are set. Unit receives the reactor
                    // name, which stays empty for root frames.
                    foreach (AFAttribute attrib in myEventFrame.Attributes)
                    {
                        if (attrib.Name == "BatchID")
                        {
                            attrib.SetValue(Convert.ToString(BatchID), null);
                        }

                        if (attrib.Name == "Unit")
                        {
                            attrib.SetValue(reactor, null);
                        }
                    }
                    myEventFrame.ApplyChanges();
                    myEventFrame.CheckIn();

                    if (EventFrameParent == null)
                    {
                        // For example, with BatchID 1000 and SimOffset 1, the next root is named
                        // 1001 and starts after the random delay.
                        BatchID = BatchID + BatchIDIncrement;
                        start = (AFTime)(Convert.ToDateTime((DateTime)start).Add(delta));
                    }
                    else
                    {
                        start = stop;
                    }
                    // A child that has nested AFEventFrame nodes gets grandchildren. A root
                    // recurses into each top-level kid node, passing reactorsList by ref so that
                    // busy times carry over between roots.
                    if (!myEventFrame.IsRoot && eventFParent.SelectSingleNode("AFEventFrame") != null)
                    {
                        foreach (XmlNode EventFrameGrandkid in eventFParent.SelectNodes("AFEventFrame"))
                        {
                            createGrandKidsEventFrames(EventFrameGrandkid, myAFDB, myEventFrame);
                        }
                    }
                    else if (myEventFrame.IsRoot && eventFrameKidList.Count > 0)
                    {
                        foreach (XmlNode eventFKid in eventFrameKidList)
                        {
                            XmlNodeList temp = eventFrameKidList;
                            // The recursive call returns the parent it was given, so myEventFrame
                            // still refers to the current root after each kid.
                            myEventFrame = createEventFrames(eventFKid, myAFDB, ref temp, myEventFrame, ref reactorsList, null, null);
                        }
                    }
                }
                // After the series ends, the last root, its children that end when it ends, and
                // their matching grandchildren are given AFTime.MaxValue as end time. Then the
                // whole database is applied and checked in.
                if (myEventFrame.IsRoot && start >= stop)
                {
                    foreach (AFEventFrame child in myEventFrame.EventFrames) //First level tier, where MaxStart time now becomes Max Value. 
                    {
                        if (child.EndTime == myEventFrame.EndTime)
                        {
                            foreach (AFEventFrame grandchild in child.EventFrames)
                            {
                                if (grandchild.EndTime == child.EndTime)
                                {
                                    grandchild.SetEndTime(AFTime.MaxValue);
                                }
                            }
                            child.SetEndTime(AFTime.MaxValue);
                        }
                    }
                    myEventFrame.SetEndTime(AFTime.MaxValue);
                    myAFDB.ApplyChanges();
                    myAFDB.CheckIn();
                }
            }

            return EventFrameParent;
        }

        /// <summary>
        /// Creates one grandchild for each comma-separated name in Name/SimRange, chained end to
        /// start inside the parent. Each one except the last ends after EndTime/SimRange[i] percent
        /// of the parent's length. The last always ends at the parent's end. For example, a 10-hour
        /// parent with percentages 20 and 30 and three names gives spans of 2 h, 3 h and the
        /// remaining 5 h.
        /// </summary>
        private void createGrandKidsEventFrames(XmlNode EventFrameGrandkid, AFDatabase myAFDB, AFEventFrame myEventFrame)
        {
            string[] temp = EventFrameGrandkid.SelectSingleNode("Name").SelectSingleNode("SimRange").InnerText.Split(',');
            AFEventFrame tempGrandkid = null;
            AFEventFrame tempPrevGrandkid = null;
            AFTime starttemptime;
            starttemptime = new AFTime();
            for (int i = 0; i < temp.Length; i++)
            {
                tempGrandkid = myEventFrame.EventFrames.Add(temp[i]);
                if (tempPrevGrandkid == null)
                {
                    // The first grandchild starts with its parent, and each later one starts where
                    // the previous one ended.
                    starttemptime = myEventFrame.StartTime;
                }
                else
                {
                    starttemptime = tempPrevGrandkid.EndTime;
                }
                DateTime grandkidStop;
                if (i == temp.Length - 1)
                {
                    grandkidStop = (DateTime)myEventFrame.EndTime;
                }
                else
                {
                    TimeSpan durationParentInHours = myEventFrame.EndTime - myEventFrame.StartTime;
                    // EndTime/SimRange must hold at least one fewer entry than there are names,
                    // since the last grandchild does not read it.
                    double PEDspan = (Convert.ToDouble(EventFrameGrandkid.SelectSingleNode("EndTime").SelectSingleNode("SimRange").InnerText.Split(',')[i]) * (durationParentInHours.TotalHours) / 100d);
                    if (PEDspan >= 60)
                    {
                        PEDspan = PEDspan / 60;
                    }
                    grandkidStop = (Convert.ToDateTime((DateTime)starttemptime)).ToLocalTime().AddHours((double)PEDspan);
                }

                if (EventFrameGrandkid.SelectSingleNode("Description").InnerText.Length != 0)
                {
                    tempGrandkid.Description = EventFrameGrandkid.SelectSingleNode("Description").InnerText;
                }
                if (EventFrameGrandkid.SelectSingleNode("Template").InnerText.Length != 0)
                {
                    tempGrandkid.Template = myAFDB.ElementTemplates[EventFrameGrandkid.SelectSingleNode("Template").InnerText];
                }

                tempGrandkid.SetStartTime(starttemptime);
                tempGrandkid.SetEndTime(grandkidStop);

                tempPrevGrandkid = tempGrandkid;
            
                // Both the grandchild and its parent are applied and checked in on every pass, so
                // each grandchild is saved before the next one is added.
                tempGrandkid.ApplyChanges();
                myEventFrame.ApplyChanges();
            
                tempGrandkid.CheckIn();
                myEventFrame.CheckIn();
            }
        }
    }
}
