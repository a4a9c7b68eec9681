/*
 * Event data carrying the new OutputType; unlike most event-argument classes here, it does not
 * derive from EventArgs.
 */
namespace OSIsoft.Sql
{
    public class ResultTypeChangedEventArgs
    {
        private OutputType resultType;

        public OutputType ResultType
        {
            get { return resultType; }
        }

        public ResultTypeChangedEventArgs(OutputType resultType)
        {
            this.resultType = resultType;
        }
    }
}
