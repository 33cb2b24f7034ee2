namespace TfsSourceControl.Plugin.Tfs
{
    /// <summary>
    /// Stands for the parent entry "..", and for a name that the latest listing doesn't hold when
    /// only that listing is looked in.
    /// </summary>
    class DummyFile : BaseFileListItem
    {
        public override string Name
        {
            get { return ".."; }
        }
    }
}
