precision mediump float;

uniform sampler2D Texture0;
uniform vec4 Parameters[6];
#define EyePosition Parameters[0].xyz
#define DiffuseColor vec4(Parameters[0].w, Parameters[1].xyz)
#define AmbientLightColor vec3(Parameters[1].w, Parameters[2].xy)
#define RimStart Parameters[2].z
#define RimColor vec3(Parameters[2].w, Parameters[3].xy)
#define RimEnd Parameters[3].z
#define LightDirection vec3(Parameters[3].w, Parameters[4].xy)
#define RimMultiplier Parameters[4].z
#define LightColor vec3(Parameters[4].w, Parameters[5].xy)

varying vec2 vTexCoord;
varying vec3 vPosition;
varying vec3 vNormal;

void main()
{
    vec4 color = DiffuseColor;
    color *= texture2D(Texture0, vTexCoord);
    vec3 normal = normalize(vNormal);
    vec3 toEye = normalize(EyePosition - vPosition);
    float lambert = max(dot(normal, -normalize(LightDirection)), 0.0);
    float rim = smoothstep(RimStart, RimEnd, 1.0 - max(dot(normal, toEye), 0.0)) * RimMultiplier;
    color.rgb = color.rgb * (AmbientLightColor + lambert * LightColor) + rim * RimColor;
    gl_FragColor = color;
}
