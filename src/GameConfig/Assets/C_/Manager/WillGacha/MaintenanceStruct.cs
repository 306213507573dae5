using UnityEngine;

public class MaintenanceStruct      //файл, который определяет, нужно ли переходить в режим обслуживания
{
	public int ServerState;
	public string LimitEnterBundleVersion;
	public string[] MaintenanceMessage = new string[3];	
}
