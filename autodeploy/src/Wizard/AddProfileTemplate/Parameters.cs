namespace autodeploy.Wizard.AddProfileTemplate
{
   /// <summary>
   /// Marks the wizard pages that each fill the parameters of one profile path.
   /// </summary>
   public interface Parameters
   {
   }
}
