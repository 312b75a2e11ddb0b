[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class WeaponModel {
  public int id;
  public int modleID;
  public float modleScale;
  public int bulletModle;
  public int userBulletModle;
  public int userShootPower;
  public int bulletCase;
  public int shootSound;
  public WeaponModel(){}
  /// <summary>
  /// Builds a model from one record of '|'-separated fields read by position, so field order
  /// matters; a record with fewer than eight fields throws IndexOutOfRangeException, and extra
  /// fields are ignored.
  /// </summary>
  public static WeaponModel instance(string str) {
    WeaponModel model = new WeaponModel();
    // Split keeps empty entries, so an empty field still holds its position.
    string[] arr=str.Split('|');
		model.id=DataUtil.strToInt(arr[0]);
    model.modleID = DataUtil.strToInt(arr[1]);
    model.modleScale = DataUtil.strToFloat(arr[2]);
    model.bulletModle = DataUtil.strToInt(arr[3]);
    model.userBulletModle = DataUtil.strToInt(arr[4]);
    model.userShootPower = DataUtil.strToInt(arr[5]);
    model.bulletCase = DataUtil.strToInt(arr[6]);
    model.shootSound = DataUtil.strToInt(arr[7]);
    return model;
  }
}
