namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// Collider, climb and landing layout for a character template. Each point or box is kept as
    /// separate X, Y and Z floats, so a Vector3 has to be built from three fields.
    /// </summary>
    public class ECharDesignData : EBase
    {
        /// <summary>
        ///角色模板名称
        /// </summary>
        public string RoleName { get; set; }

        /// <summary>
        ///刚体碰撞框中心X
        /// </summary>
        public float BodyCCCenterX { get; set; }

        /// <summary>
        ///刚体碰撞框中心Y
        /// </summary>
        public float BodyCCCenterY { get; set; }

        /// <summary>
        ///刚体碰撞框中心Z
        /// </summary>
        public float BodyCCCenterZ { get; set; }

        /// <summary>
        ///刚体碰撞框长X
        /// </summary>
        public float BodySizeX { get; set; }

        /// <summary>
        ///刚体碰撞框宽Y
        /// </summary>
        public float BodySizeY { get; set; }

        /// <summary>
        ///刚体碰撞框高Z
        /// </summary>
        public float BodySizeZ { get; set; }

        /// <summary>
        ///攀爬终点X
        /// </summary>
        public float ClimbTargetX { get; set; }

        /// <summary>
        ///攀爬终点Y
        /// </summary>
        public float ClimbTargetY { get; set; }

        /// <summary>
        ///攀爬终点Z
        /// </summary>
        public float ClimbTargetZ { get; set; }

        /// <summary>
        ///贴墙碰撞框中心X
        /// </summary>
        public float TouchWallCCCenterX { get; set; }

        /// <summary>
        ///贴墙碰撞框中心Y
        /// </summary>
        public float TouchWallCCCenterY { get; set; }

        /// <summary>
        ///贴墙碰撞框中心Z
        /// </summary>
        public float TouchWallCCCenterZ { get; set; }

        /// <summary>
        ///贴墙碰撞框长X
        /// </summary>
        public float TouchWallCCSizeX { get; set; }

        /// <summary>
        ///贴墙碰撞框宽Y
        /// </summary>
        public float TouchWallCCSizeY { get; set; }

        /// <summary>
        ///贴墙碰撞框高Z
        /// </summary>
        public float TouchWallCCSizeZ { get; set; }

        /// <summary>
        ///攀爬第一阶段起点X
        /// </summary>
        public float Climb1X { get; set; }

        /// <summary>
        ///攀爬第一阶段起点Y
        /// </summary>
        public float Climb1Y { get; set; }

        /// <summary>
        ///攀爬第一阶段起点Z
        /// </summary>
        public float Climb1Z { get; set; }

        /// <summary>
        ///攀爬第一阶段碰撞框中心X
        /// </summary>
        public float Climb1CCCenterX { get; set; }

        /// <summary>
        ///攀爬第一阶段碰撞框中心Y
        /// </summary>
        public float Climb1CCCenterY { get; set; }

        /// <summary>
        ///攀爬第一阶段碰撞框中心Z
        /// </summary>
        public float Climb1CCCenterZ { get; set; }

        /// <summary>
        ///攀爬第一阶段球体半径
        /// </summary>
        public float Climb1CCRadius { get; set; }

        /// <summary>
        ///攀爬第二阶段起点X
        /// </summary>
        public float Climb2X { get; set; }

        /// <summary>
        ///攀爬第二阶段起点Y
        /// </summary>
        public float Climb2Y { get; set; }

        /// <summary>
        ///攀爬第二阶段起点Z
        /// </summary>
        public float Climb2Z { get; set; }

        /// <summary>
        ///攀爬第二阶段碰撞框中心X
        /// </summary>
        public float Climb2CCCenterX { get; set; }

        /// <summary>
        ///攀爬第二阶段碰撞框中心Y
        /// </summary>
        public float Climb2CCCenterY { get; set; }

        /// <summary>
        ///攀爬第二阶段碰撞框中心Z
        /// </summary>
        public float Climb2CCCenterZ { get; set; }
        /// <summary>
        ///攀爬第二阶段球体半径
        /// </summary>
        public float Climb2CCRadius { get; set; }

        /// <summary>
        ///起跳第一阶段起点X
        /// </summary>
        public float Landing1X { get; set; }

        /// <summary>
        ///起跳第一阶段起点Y
        /// </summary>
        public float Landing1Y { get; set; }

        /// <summary>
        ///起跳第一阶段起点Z
        /// </summary>
        public float Landing1Z { get; set; }

        /// <summary>
        ///起跳第一阶段碰撞框中心X
        /// </summary>
        public float Landing1CCCenterX { get; set; }

        /// <summary>
        ///起跳第一阶段碰撞框中心Y
        /// </summary>
        public float Landing1CCCenterY { get; set; }

        /// <summary>
        ///起跳第一阶段碰撞框中心Z
        /// </summary>
        public float Landing1CCCenterZ { get; set; }

        /// <summary>
        ///起跳第一阶段球体半径
        /// </summary>
        public float Landing1CCRadius { get; set; }

        /// <summary>
        ///起跳第二阶段起点X
        /// </summary>
        public float Landing2X { get; set; }

        /// <summary>
        ///起跳第二阶段起点Y
        /// </summary>
        public float Landing2Y { get; set; }

        /// <summary>
        ///起跳第二阶段起点Z
        /// </summary>
        public float Landing2Z { get; set; }

        /// <summary>
        ///起跳第二阶段碰撞框中心X
        /// </summary>
        public float Landing2CCCenterX { get; set; }

        /// <summary>
        ///起跳第二阶段碰撞框中心Y
        /// </summary>
        public float Landing2CCCenterY { get; set; }

        /// <summary>
        ///起跳第二阶段碰撞框中心Z
        /// </summary>
        public float Landing2CCCenterZ { get; set; }

        /// <summary>
        ///起跳第二阶段球体半径
        /// </summary>
        public float Landing2CCRadius { get; set; }
    }
}
