// Stand-in for the OSIsoft.AF.EventFrame namespace of the OSIsoft.AF library: event frames
// (elements with a start and an end time) of the AF stand-in's model.
using System;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF.EventFrame
{
    public partial class AFEventFrame : AFBaseElement
    {
        public AFEventFrame(string name) : base(name)
        {
            EventFrames = new AFEventFrames(this);
        }

        public AFEventFrames EventFrames { get; private set; }

        public DateTime StartTime { get; set; }

        /// <summary>DateTime.MaxValue while the event is still open.</summary>
        public DateTime EndTime { get; set; }

        internal override AFObject FindChild(string childName, char separator)
        {
            return separator == '\\' ? EventFrames[childName] : base.FindChild(childName, separator);
        }
    }

    public partial class AFEventFrames : AFNamedCollection<AFEventFrame>
    {
        internal AFEventFrames(AFObject owner) : base(owner)
        {
        }

        internal override AFEventFrame CreateItem(string name)
        {
            return new AFEventFrame(name);
        }
    }
}
