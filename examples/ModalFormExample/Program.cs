// Shows the TestAddins dialog modally; closing it ends the example.
static class Program
{
    [System.STAThread]
    static void Main()
    {
        using (var dialog = new TestAddins.ModalForm())
        {
            dialog.ShowDialog();
        }
    }
}
