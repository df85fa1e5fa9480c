namespace BraviLio.App
{
    //  手眼标定相机安装方式
    public enum EnHandEyeCalibType
    {
        //  相机安装在机器人上
        kEyeInHand = 1,
        //  相机安装在机器人外
        kEyeToHand = 2,
        Eye_In_Hand = kEyeInHand
    }

    //  手眼标定旋转表示类型
    public enum EnHandEyeRotationType
    {
        //  欧拉角 ZYX 顺序
        kRotEulerZYX = 1,
        //  欧拉角 ZYZ 顺序
        kRotEulerZYZ = 2,
        //  RPY
        kRotRPY = 3,
        //  罗德里格斯
        kRotRodrigues = 4,
        Euler_Angle = kRotEulerZYX
    }

    //  手眼标定旋转表示单位类型
    public enum EnHandEyeRotationUnit
    {
        //  角度
        kRotUnitDegree = 1,
        //  弧度
        kRotUnitRad = 2,
        Deg = kRotUnitDegree, Degree = kRotUnitDegree,
        Radian = kRotUnitRad
    }
}
