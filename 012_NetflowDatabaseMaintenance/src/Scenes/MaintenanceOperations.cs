namespace NetflowDatabaseMaintenance.Scenes
{
	/// <summary>The operation delegate.</summary>
	/// <param name="param">The param.</param>
	internal delegate void OperationDelegate(object param); 
}
