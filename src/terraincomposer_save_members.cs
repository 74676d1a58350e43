using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The rest of terraincomposer_save: the generation state, the data classes of prelayers, areas,
/// layers, objects, filters and terrains, and the steps that start, advance and finish a
/// generation over the terrains list.
/// </summary>
public partial class terraincomposer_save
{
	public settings_class settings = new settings_class();
	public List<terrain_class> terrains = new List<terrain_class>();
	public List<prelayer_class> prelayers = new List<prelayer_class>();
	public List<filter_class> filter = new List<filter_class>();
	/// <summary>The prelayers being generated, outermost first; the last one is prelayer.</summary>
	public List<int> prelayer_stack = new List<int>();
	public prelayer_class prelayer;
	public terrain_class preterrain;

	public bool generate;
	public bool generateDone;
	public bool generate_world_mode;
	public bool generate_error;
	/// <summary>Rows done per call of generate_object, less one.</summary>
	public int generate_speed = 10;
	public float generate_time;
	public float generate_time_start;
	public float generate_call_time;
	public float frames;
	public float auto_speed_time;

	public bool break_x;
	public bool place;
	public int row_object_count;
	public int layerHit;
	public float local_x;
	public float local_y;
	public float local_x_rot;
	public float local_y_rot;
	public float layer_x;
	public float layer_y;
	public float degree;
	public float height;
	public float height_interpolated;
	public float random_range;
	public float random_range2;
	/// <summary>What the filters of the current layer make of the current cell: a value from 0 to 1 and a strength.</summary>
	public float filter_value;
	public float filter_strength;
	/// <summary>The strength of the subfilters; there are none here, so it stays 1.</summary>
	public float subfilter_value = 1;
	public Vector3 position;
	public Vector3 scale;
	public RaycastHit hit;
	public layer_class current_layer;

	public class settings_class {
		/// <summary>When set, each cell's height and slope are read for the filters.</summary>
		public bool showTerrains = true;
		/// <summary>The distance around a cell whose slopes are averaged.</summary>
		public float smooth_angle;
		public float global_degree_strength = 1;
		public float global_degree_level;
		public float global_height_strength = 1;
		public float global_height_level;
		public Material mesh_material;
	}

	/// <summary>A rectangle of the world (x, z) scanned in steps, rows from the top down, optionally turned about its centre.</summary>
	public class area_class {
		public bool active = true;
		public Rect area;
		public Rect area_old;
		public Vector2 step = new Vector2(10, 10);
		public Vector2 step_old = new Vector2(10, 10);
		public Vector2 center;
		public Vector3 rotation;
		public bool rotation_active;
	}

	/// <summary>A pass over an area with its layers; a placed object can open a nested one around itself.</summary>
	public class prelayer_class {
		public int index;
		public area_class prearea = new area_class();
		public List<layer_class> layer = new List<layer_class>();
		public float x;
		public float y;
		public float counter_y;
		public float break_x_value;
		public int count_terrain;
	}

	public class prefilter_class {
		/// <summary>Indices into filter.</summary>
		public List<int> filter_index = new List<int>();
	}

	public class object_value_class {
		/// <summary>Maps the filter value (0 to 1) to the fraction of the object list to pick from.</summary>
		public AnimationCurve curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
	}

	public class object_output_class {
		public List<object_class> @object = new List<object_class>();
		public object_value_class object_value = new object_value_class();
		public float scale = 1;
		public int placed;
	}

	public class layer_class {
		public float strength = 1;
		public prefilter_class prefilter = new prefilter_class();
		public object_output_class object_output = new object_output_class();
	}

	/// <summary>An object a layer places, with the ranges its position, rotation and scale are drawn from.</summary>
	public class object_class {
		public Vector3 position_start;
		public Vector3 position_end;
		public bool random_position;
		public bool terrain_height = true;
		public bool terrain_rotate;
		public Vector3 rotation_start;
		public Vector3 rotation_end;
		public Vector3 parent_rotation;
		public Vector3 scale_start = Vector3.one;
		public Vector3 scale_end = Vector3.one;
		public float unlink_y;
		public float unlink_z;
		public bool pivot_center;
		public bool raycast;
		public float cast_height = 100;
		public float ray_radius = 0.5f;
		public Vector3 ray_direction = Vector3.down;
		public float ray_length = 200;
		public int layerMask = -1;
		/// <summary>A prelayer opens around each placed object when set: prelayers[prelayer_index].</summary>
		public bool prelayer_created;
		public int prelayer_index;
		public int placed;
		public int placed_prelayer;
	}

	public enum filter_type_enum {
		Height,
		Steepness
	}

	/// <summary>Passes cells whose height (0 to 1 of the terrain's height) or slope (degrees) lies in the range; the value is its place in the range.</summary>
	public class filter_class {
		public filter_type_enum type;
		public float range_start;
		public float range_end = 1;
	}

	/// <summary>The terrain indices of the neighbours, -1 where there is none.</summary>
	public class neighbor_class {
		public int left = -1;
		public int right = -1;
		public int top = -1;
		public int bottom = -1;
	}

	public class terrain_class {
		public string name = "Terrain";
		public Terrain terrain;
		public int index;
		public neighbor_class neighbor = new neighbor_class();
		/// <summary>Filled from the terrain when a generation starts: its world rectangle, size and units per heightmap sample.</summary>
		public Rect rect;
		public Vector3 size;
		public Vector2 heightmap_conversion;
		public area_class prearea = new area_class();
		public bool on_row;
		/// <summary>Set when a generation has been applied to this terrain.</summary>
		public bool applied;
	}

	public class vertex_class {
		public Vector3[] vertices;
	}

	public class normal_class {
		public Vector3 normal;
		public Vector4 tangent;
	}

	/// <summary>
	/// From the terrain list index prelayer.count_terrain (0 when first) onward, finds the next
	/// terrain with its terrain and data assigned; false when there is none left.
	/// </summary>
	public virtual bool find_terrain(bool first)
	{
		if (first) prelayer.count_terrain = 0;
		for (; prelayer.count_terrain < terrains.Count; prelayer.count_terrain++)
		{
			if (terrains[prelayer.count_terrain].terrain != null && terrains[prelayer.count_terrain].terrain.terrainData != null)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Starts the generation on preterrain: every terrain's rectangle and sizes are read, and the
	/// outer prelayer scans the preterrain, or all terrains together in world mode, from its top row.
	/// </summary>
	public virtual void generate_terrain_start()
	{
		Rect world = preterrain.rect;
		for (var i = 0; i < terrains.Count; i++)
		{
			terrain_class t = terrains[i];
			if (t.terrain == null || t.terrain.terrainData == null) continue;
			t.size = t.terrain.terrainData.size;
			var resolution = t.terrain.terrainData.heightmapResolution;
			t.heightmap_conversion = new Vector2(t.size.x / (resolution - 1), t.size.z / (resolution - 1));
			t.rect = new Rect(t.terrain.transform.position.x, t.terrain.transform.position.z, t.size.x, t.size.z);
			t.prearea.area = t.rect;
			t.index = i;
			if (i == 0 || t.rect.x < world.x || t.rect.y < world.y || t.rect.xMax > world.xMax || t.rect.yMax > world.yMax)
			{
				var x_min = i == 0 ? t.rect.x : Mathf.Min(world.x, t.rect.x);
				var y_min = i == 0 ? t.rect.y : Mathf.Min(world.y, t.rect.y);
				var x_max = i == 0 ? t.rect.xMax : Mathf.Max(world.xMax, t.rect.xMax);
				var y_max = i == 0 ? t.rect.yMax : Mathf.Max(world.yMax, t.rect.yMax);
				world = new Rect(x_min, y_min, x_max - x_min, y_max - y_min);
			}
		}
		prelayer.prearea.area = generate_world_mode ? world : preterrain.rect;
		prelayer.y = prelayer.prearea.area.yMax;
		prelayer.x = prelayer.prearea.area.x;
		prelayer.break_x_value = 0;
		generate_time_start = Time.realtimeSinceStartup;
		auto_speed_time = generate_time_start;
	}

	/// <summary>Finishes the generation on the terrain.</summary>
	public virtual void terrain_apply(terrain_class preterrain1)
	{
		preterrain1.applied = true;
	}

	/// <summary>The point (x, y) turned about (center_x, center_y) by angle degrees, as a yaw turns the x/z plane.</summary>
	public virtual Vector2 calc_rotation_pixel(float x, float y, float center_x, float center_y, float angle)
	{
		var turned = Quaternion.AngleAxis(angle, Vector3.up) * new Vector3(x - center_x, 0, y - center_y);
		return new Vector2(center_x + turned.x, center_y + turned.z);
	}

	/// <summary>The slope in degrees at the terrain's local point (x, y), averaged with the points smooth away on each axis.</summary>
	public virtual float calc_terrain_angle(terrain_class preterrain1, float x, float y, float smooth)
	{
		var data = preterrain1.terrain.terrainData;
		var normal = data.GetInterpolatedNormal(x / preterrain1.size.x, y / preterrain1.size.z);
		if (smooth > 0)
		{
			normal += data.GetInterpolatedNormal((x - smooth) / preterrain1.size.x, y / preterrain1.size.z);
			normal += data.GetInterpolatedNormal((x + smooth) / preterrain1.size.x, y / preterrain1.size.z);
			normal += data.GetInterpolatedNormal(x / preterrain1.size.x, (y - smooth) / preterrain1.size.z);
			normal += data.GetInterpolatedNormal(x / preterrain1.size.x, (y + smooth) / preterrain1.size.z);
		}
		return Vector3.Angle(normal, Vector3.up);
	}

	/// <summary>
	/// Applies one filter to the current cell: a height or slope in the filter's range, from its
	/// start up to but not including its end, gives the filter value its place in the range, below
	/// 1 so that it picks one of the layer's objects; elsewhere the strength drops to 0.
	/// </summary>
	public virtual void calc_filter_value(filter_class filter1, float y, float x)
	{
		var value = filter1.type == filter_type_enum.Height ? height : degree;
		if (value < filter1.range_start || value >= filter1.range_end)
			filter_strength = 0;
		else
			filter_value = (value - filter1.range_start) / (filter1.range_end - filter1.range_start);
	}

	/// <summary>Readies the object's nested prelayer for the area around the placed object: a fresh scan, turned by the object's rotation only when set so.</summary>
	public virtual void set_object_child(object_class object1, Vector3 rotation)
	{
		prelayer_class child = prelayers[object1.prelayer_index];
		child.index = object1.prelayer_index;
		child.break_x_value = 0;
		child.prearea.rotation = rotation;
		child.prearea.rotation_active = false;
		foreach (layer_class layer1 in child.layer)
			foreach (object_class object2 in layer1.object_output.@object)
				object2.placed_prelayer = 0;
	}

	/// <summary>
	/// The normal for column x of the last row. Neighbours above come from row 1 of the top
	/// terrain, shifted by size.z; its row 0 is the same edge as this last row. Points past the
	/// row's ends or without a top terrain are left out.
	/// </summary>
	public virtual normal_class calc_normal_border_top(terrain_class preterrain1, float space, List<vertex_class> vertex, int x, int resolution, Vector3 size)
	{
		var own = vertex[preterrain1.index].vertices;
		var row = (resolution - 1) * resolution;
		var above = preterrain1.neighbor.top > -1 ? vertex[preterrain1.neighbor.top].vertices : null;
		var shift = new Vector3(0, 0, size.z);
		return calc_normal_border(space, x, resolution, own, row, own, row - resolution, Vector3.zero, above, resolution, shift);
	}

	/// <summary>
	/// The normal for column x of the first row. Neighbours below come from row resolution-2 of
	/// the bottom terrain, shifted by -size.z; its last row is the same edge as this first row.
	/// </summary>
	public virtual normal_class calc_normal_border_bottom(terrain_class preterrain1, float space, List<vertex_class> vertex, int x, int resolution, Vector3 size)
	{
		var own = vertex[preterrain1.index].vertices;
		var below = preterrain1.neighbor.bottom > -1 ? vertex[preterrain1.neighbor.bottom].vertices : null;
		var shift = new Vector3(0, 0, -size.z);
		return calc_normal_border(space, x, resolution, own, 0, below, (resolution - 2) * resolution, shift, own, resolution, Vector3.zero);
	}

	/// <summary>
	/// The average of the eight faces around column x of a first or last row, each face counted
	/// only when both its points exist, as calc_normal does it, with y negated. The vertex's row
	/// starts at own[row]; the row before at before[before_row] and the row after at
	/// after[after_row], each shifted into this terrain's space (null: no such row).
	/// </summary>
	normal_class calc_normal_border(float space, int x, int resolution, Vector3[] own, int row, Vector3[] before, int before_row, Vector3 b_shift, Vector3[] after, int after_row, Vector3 after_shift)
	{
		var normal = new normal_class();
		var center = own[row + x];
		bool has_left = x > 0, has_right = x < resolution - 1;
		bool has_before = before != null, has_after = after != null;

		Vector3 left_top = has_before && has_left ? before[before_row + x - 1] + b_shift : Vector3.zero;
		Vector3 top = has_before ? before[before_row + x] + b_shift : Vector3.zero;
		Vector3 right_top = has_before && has_right ? before[before_row + x + 1] + b_shift : Vector3.zero;
		Vector3 left = has_left ? own[row + x - 1] : Vector3.zero;
		Vector3 right = has_right ? own[row + x + 1] : Vector3.zero;
		Vector3 right_bottom = has_after && has_left ? after[after_row + x - 1] + after_shift : Vector3.zero;
		Vector3 bottom = has_after ? after[after_row + x] + after_shift : Vector3.zero;
		Vector3 left_bottom = has_after && has_right ? after[after_row + x + 1] + after_shift : Vector3.zero;

		bool left_top_b = has_before && has_left, top_b = has_before, right_top_b = has_before && has_right;
		bool right_bottom_b = has_after && has_left, bottom_b = has_after, left_bottom_b = has_after && has_right;

		Vector3 normal1 = Vector3.zero;
		var ammount = 0;
		if (left_top_b && top_b) { normal1 += Vector3.Cross(left_top - center, top - center); ammount++; }
		if (top_b && right_top_b) { normal1 += Vector3.Cross(top - center, right_top - center); ammount++; }
		if (has_left && left_top_b) { normal1 += Vector3.Cross(left - center, left_top - center); ammount++; }
		if (right_top_b && has_right) { normal1 += Vector3.Cross(right_top - center, right - center); ammount++; }
		if (right_bottom_b && has_left) { normal1 += Vector3.Cross(right_bottom - center, left - center); ammount++; }
		if (has_right && left_bottom_b) { normal1 += Vector3.Cross(right - center, left_bottom - center); ammount++; }
		if (bottom_b && right_bottom_b) { normal1 += Vector3.Cross(bottom - center, right_bottom - center); ammount++; }
		if (left_bottom_b && bottom_b) { normal1 += Vector3.Cross(left_bottom - center, bottom - center); ammount++; }
		normal1 = (normal1 / ammount).normalized;
		normal1.y = normal1.y * -1;
		normal.normal = normal1;

		var zLeft = has_left ? left.y : center.y;
		var zRight = has_right ? right.y : center.y;
		var tangent = new Vector4(-space, zRight - zLeft, 0, -space);
		normal.tangent = tangent.normalized;
		return normal;
	}
}
