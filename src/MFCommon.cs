namespace mia_conv
{
    /// <summary>
    /// Base of every named part of a data file. Its text is the name, "=", then the value text.
    /// </summary>
    internal abstract class MFCommon
    {
        private readonly string name;

        protected MFCommon(string name)
        {
            this.name = name;
        }

        protected MFCommon(string name, int index)
            : this(name)
        {
        }

        public abstract string strval();

        public string log()
        {
            return this.name + "=" + this.strval();
        }
    }
}
