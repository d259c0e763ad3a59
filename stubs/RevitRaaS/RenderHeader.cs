// Stand-in for the cloud rendering client: the render request an add-in fills in (scenes, renderings,
// sensor grids and sky environments).
using System.Collections.Generic;

namespace RevitRaaS
{
    public class RenderSetting { }

    public class UserInfo
    {
        public string UserId { get; set; } = "";
    }

    public class RenderHeader
    {
        public UserInfo UserInfo { get; set; } = new UserInfo();
        public IList<Scene> Scenes { get; set; } = new List<Scene>();
    }

    public class SceneInfo
    {
        public string SceneId { get; set; }
    }

    public class Scene
    {
        public SceneInfo SceneInfo { get; set; }
        public List<Rendering> Renderings { get; set; }
    }

    public class Rendering
    {
        public ImageInfo ImageInfo { get; set; }
    }

    public class ImageInfo
    {
        public List<string> Actions { get; set; }
        public ImageParams ImageParams { get; set; }
        public Render Render { get; set; }
        public Energy Energy { get; set; }
        public ToneMap ToneMap { get; set; }
        public Storage Storage { get; set; }
    }

    public class ImageParams
    {
        public string ResultFileName { get; set; }
        public int RenderResolutionX { get; set; }
        public int RenderResolutionY { get; set; }
    }

    public class Render
    {
        public string RenderingType { get; set; }
        public string RenderCameraName { get; set; }
        public string ExposureType { get; set; }
        public string RenderQuality { get; set; }
    }

    public class Energy
    {
        public List<Environment> Environments { get; set; }
        public List<Sensor> Sensors { get; set; }
    }

    public class ToneMap { }

    public class Storage
    {
        public string StorageFolderUrl { get; set; }
        public string Type { get; set; }
    }

    /// <summary>A rectangular grid of sensor points: three corners ("x y z", feet) and the points along each side.</summary>
    public class Sensor
    {
        public string BottomLeft { get; set; }
        public string BottomRight { get; set; }
        public string TopLeft { get; set; }
        public int GridWidth { get; set; }
        public int GridHeight { get; set; }
    }

    /// <summary>One sky: where ("lat lon"), when ("yyyy-MM-dd H:mm:ss" local), and its irradiance.</summary>
    public class Environment
    {
        public string Location { get; set; }
        public SkyModel SkyModel { get; set; }
        public string Time { get; set; }
        public int TimeZoneOffset { get; set; }
        public string Type { get; set; }
    }

    public class SkyModel
    {
        public string Type { get; set; }
        public double DHI { get; set; }
        public double DNI { get; set; }
        public double GHI { get; set; }
    }
}
