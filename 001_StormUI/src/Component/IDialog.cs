namespace Storm.Component
{
    /// <summary>The steps of a dialog that edits a model.</summary>
    public interface IDialog
    {
        void Bind();
        void InitEvent();
        bool InValid();
        void Read();
        void Save();
        void ViewChangeLog();
        void Write();
    }
}
